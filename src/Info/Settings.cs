using System;
using Android.Content;

namespace IXRIVAN.Info
{
    /// <summary>
    /// زمان آخرین همگام سازی هر جدول و عنوان فیلدهای مشتری؛ زمان ها در تنظیمات برنامه می مانند
    /// </summary>
    public static class Settings
    {
        static readonly DateTime Never = new DateTime(2000, 1, 1);

        static ISharedPreferences Prefs => Android.App.Application.Context.GetSharedPreferences("Settings", FileCreationMode.Private);

        static DateTime Get(string key)
        {
            var ticks = Prefs.GetLong(key, 0);
            return ticks <= 0 ? Never : new DateTime(ticks);
        }

        static void Set(string key, DateTime value)
        {
            var editor = Prefs.Edit();
            editor.PutLong(key, value.Ticks);
            editor.Commit();
        }

        public static DateTime CustomersLastSync { get => Get(nameof(CustomersLastSync)); set => Set(nameof(CustomersLastSync), value); }
        public static DateTime CustomerGroupsLastSync { get => Get(nameof(CustomerGroupsLastSync)); set => Set(nameof(CustomerGroupsLastSync), value); }
        public static DateTime ProductsLastSync { get => Get(nameof(ProductsLastSync)); set => Set(nameof(ProductsLastSync), value); }
        public static DateTime ProductGroupsLastSync { get => Get(nameof(ProductGroupsLastSync)); set => Set(nameof(ProductGroupsLastSync), value); }
        public static DateTime ProductsAnbarLastSync { get => Get(nameof(ProductsAnbarLastSync)); set => Set(nameof(ProductsAnbarLastSync), value); }
        public static DateTime SettingsLastSync { get => Get(nameof(SettingsLastSync)); set => Set(nameof(SettingsLastSync), value); }
        public static DateTime HesabTreeLastSync { get => Get(nameof(HesabTreeLastSync)); set => Set(nameof(HesabTreeLastSync), value); }
        public static DateTime ImagesLastSync { get => Get(nameof(ImagesLastSync)); set => Set(nameof(ImagesLastSync), value); }
        public static DateTime UsersLastSync { get => Get(nameof(UsersLastSync)); set => Set(nameof(UsersLastSync), value); }
        public static DateTime DepotsLastSync { get => Get(nameof(DepotsLastSync)); set => Set(nameof(DepotsLastSync), value); }
        public static DateTime GardeshLastSync { get => Get(nameof(GardeshLastSync)); set => Set(nameof(GardeshLastSync), value); }
        public static DateTime VisitLastSync { get => Get(nameof(VisitLastSync)); set => Set(nameof(VisitLastSync), value); }
        public static DateTime VisitDetLastSync { get => Get(nameof(VisitDetLastSync)); set => Set(nameof(VisitDetLastSync), value); }
        public static DateTime InfoLastSync { get => Get(nameof(InfoLastSync)); set => Set(nameof(InfoLastSync), value); }

        /// <summary>
        /// آخرین همگام سازی: تازه ترین زمان جدول ها
        /// </summary>
        public static DateTime LastSyncM
        {
            get
            {
                var times = new[] { CustomersLastSync, ProductsLastSync, SettingsLastSync, HesabTreeLastSync, UsersLastSync, GardeshLastSync };
                var last = Never;
                foreach (var t in times)
                {
                    if (t > last)
                        last = t;
                }
                return last;
            }
        }

        public static string LastSyncSH
        {
            get
            {
                var date = new IXRIVAN.Classes.PersianCalendar(LastSyncM);
                return date.DateSH + " " + date.TimeFormat;
            }
        }

        public static bool EnableCustomersFieldRenaming { get; set; } = false;
        public static string Customers_Field1Name_Tell1 { get; set; } = "تلفن 1";
        public static string Customers_Field2Name_Tel2 { get; set; } = "تلفن 2";
        public static string Customers_Field3Name_Mob1 { get; set; } = "موبایل 1";
        public static string Customers_Field4Name_Mob2 { get; set; } = "موبایل 2";
        public static string Customers_Field5Name_Address1 { get; set; } = "آدرس 1";
        public static string Customers_Field6Name_Address2 { get; set; } = "آدرس 2";
        public static string Customers_Field7Name_Fax { get; set; } = "فکس";
        public static string Customers_Field8Name_Zip { get; set; } = "کد پستی";
        public static string Customers_Field9Name_Desc { get; set; } = "توضیحات";
    }
}
