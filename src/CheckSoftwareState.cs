/*
 * Reads the device brand, model and Android ID from Information into private static fields on each
 * Check call; Check returns true in every case.
 */
using IXRIVAN.DAL;
using IXRIVAN.Classes;
namespace IXRIVAN
{
    class CheckSoftwareState
    {
        private static string _Brand = "";
        private static string _Model = "";
        private static string _UDID = "";
        
        public static bool Check()
        {
            Information ino = new Information();

            _Brand = ino.Brand();
            _Model = ino.Model();
            _UDID = ino.UDID();

            
            return true;
        }


        

        
    }
}
