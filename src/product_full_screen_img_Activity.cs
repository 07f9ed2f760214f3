/*
 * Shows one product's picture at full screen width. The id comes from the "PishFactorDets_PRDID"
 * extra, with 1 as the default, and ClsProducts loads that product. Images.GetImage is then
 * awaited for its Pic at screen width on both sides, and the result is set on the ImageView.
 */
using System;
using Android.App;
using Android.OS;
using Android.Widget;

namespace IXRIVAN
{
    [Activity(Label = "مشاهده تصویر کالا", MainLauncher = false, Icon = "@drawable/icon")]
    public class product_full_screen_img_Activity : Activity
    {
        private int _PRDID;

        /// <summary>
        /// async void, so the picture is set after OnCreate has returned; exceptions from the
        /// awaited load are caught by the try below.
        /// </summary>
        protected override async void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(2130903052);
            PRDID = IXRIVAN.Parameters.ParametersManagment.Parameter2int(Intent.GetStringExtra("PishFactorDets_PRDID"), 1);
            try
            {
                int width = IXRIVAN.Info.Screen.Width;
                IXRIVAN.DAL.ClsProducts product = new IXRIVAN.DAL.ClsProducts(PRDID);
                FindViewById<ImageView>(2131099766).SetImageBitmap(await IXRIVAN.DAL.Images.GetImage(product.Pic, width, width, this, IXRIVAN.galtemex.FileManagement.FileManagment_Parts.Pic_PRD));
            }
            catch (Exception ex)
            {
                // On failure the error is logged and the ImageView keeps whatever the layout gave
                // it.
                IXRIVAN.DAL.Loger.StartLog(ex, "product_full_screen_img_Activity.OnCreate");
            }
        }

        public int PRDID
        {
            get { return _PRDID; }
            set { _PRDID = value; }
        }
    }
}
