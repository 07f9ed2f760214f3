using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Widget;
using IXRIVAN.Classes;
using IXRIVAN.DAL;
using Java.Lang;

namespace IXRIVAN
{
    /// <summary>
    /// جستجوی کالا برای آداپترهای لیست کالا. متن خالی لیست اصلی آداپتر را برمی گرداند، وگرنه
    /// کالاها در ستون هایی که در تنظیمات جستجو انتخاب شده اند (و در صورت وجود، در زیرگروه های
    /// گروه داده شده) جستجو می شوند.
    /// </summary>
    class ProductFilter : Filter
    {
        readonly IProductAdapter adapter;
        readonly List<ClsProducts> originalList;
        readonly bool[] filters;
        readonly int groupId;

        public ProductFilter(IProductAdapter adapter, IEnumerable<ClsProducts> originalList, Context context, int groupId = 0)
        {
            this.adapter = adapter;
            this.originalList = originalList?.ToList() ?? new List<ClsProducts>();
            this.groupId = groupId;
            // ترتیب همان ترتیب ClsProducts.GetAllByFilter است: نام، کد، توضیحات، T1 تا T8
            var shared = context.GetSharedPreferences("ixrivan.ixrivan", FileCreationMode.Private);
            filters = new bool[11];
            filters[0] = shared.GetBoolean("searchProductsForName", true);
            filters[1] = shared.GetBoolean("searchProductsForCode", true);
            filters[2] = shared.GetBoolean("searchProductsForDescription", false);
            for (int i = 1; i <= 8; i++)
                filters[2 + i] = shared.GetBoolean("searchProductsForT" + i, false);
        }

        protected override FilterResults PerformFiltering(ICharSequence constraint)
        {
            FilterResults returnObj = new FilterResults();
            try
            {
                var query = Text.FixString(constraint?.ToString() ?? "").Trim();
                List<ClsProducts> results;
                // بدون ستون انتخاب شده، شرط جستجو ساخته نمی شود؛ همان لیست اصلی نمایش داده می شود
                if (query.Length == 0 || !filters.Any(x => x))
                    results = originalList;
                else
                    results = ClsProducts.GetAllByFilter(query, filters, groupId);
                results = adapter.Sort(results).ToList();
                returnObj.Count = results.Count;
                returnObj.Values = results.ToJavaObject();
            }
            catch (System.Exception ex) { Loger.StartLog(ex); }
            return returnObj;
        }

        protected override void PublishResults(ICharSequence constraint, FilterResults results)
        {
            try
            {
                adapter.Items = results.Values?.ToNetObject<List<ClsProducts>>() ?? new List<ClsProducts>();
                adapter.NotifyDataSetChanged();
            }
            catch (System.Exception ex) { Loger.StartLog(ex); }
        }
    }
}
