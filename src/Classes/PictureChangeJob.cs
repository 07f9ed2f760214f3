/*
 * Carries a product together with the file name and absolute path of one picture.
 */
using IXRIVAN.DAL;

namespace IXRIVAN.Classes
{
    public class PictureChangeJob
    {
        public string AbsolutePath { get; set; }
        public ClsProducts Product { get; set; }
        public string FileName { get; set; }
    }

}
