using System.Linq;
using IXRIVAN.DAL;

namespace IXRIVAN.Misc
{
    /// <summary>
    /// خواندن تنظیمات برنامه که از سرور همگام شده اند
    /// </summary>
    static class SettingsCache
    {
        /// <summary>
        /// مقدار تنظیم، یا null وقتی تنظیمی با این نام نیست
        /// </summary>
        public static string GetKey(string key)
        {
            var name = Text.FixString(key.Trim().ToLower());
            return ClsSetting.GetAll()?.FirstOrDefault(x => x.Name == name)?.Value;
        }
    }
}
