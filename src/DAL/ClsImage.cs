using System;
using System.Collections.Generic;
using Android.Database;
using IXRIVAN.galtemex.FileManagement;

namespace IXRIVAN.DAL
{
    /// <summary>
    /// اطلاعات تصویر ذخیره شده در جدول ImageInfo
    /// </summary>
    class ClsImage
    {
        public string FileName { get; set; } = "";
        public string FullPath { get; set; } = "";
        public DateTime Modified { get; set; } = DateTime.MinValue;
        public long CRC { get; set; }
        public FileManagment_Parts Part { get; set; }

        public static List<ClsImage> GetAll(FileManagment_Parts part)
        {
            var list = new List<ClsImage>();
            ICursor cr = Database.GetRecordCursor("SELECT Modified,Crc,Name,FullPath,Part FROM ImageInfo WHERE Part=?", ((int)part).ToString());
            if (cr == null)
            {
                return list;
            }
            for (var ok = cr.MoveToFirst(); ok; ok = cr.MoveToNext())
            {
                DateTime.TryParse(cr.GetString(0), out DateTime modified);
                list.Add(new ClsImage { Modified = modified, CRC = cr.GetLong(1), FileName = cr.GetString(2), FullPath = cr.GetString(3), Part = (FileManagment_Parts)cr.GetInt(4) });
            }
            cr.Close();
            return list;
        }
    }
}
