/*
 * Hosts an invoice as a set of tabs. OnCreate loads the invoice whose id comes in the intent. When
 * that id loads nothing positive, it takes the invoice type from the intent instead. It stores the
 * invoice, and its reception when there is one, as XML extras on this activity's own intent. It
 * then adds tabs for the type and opens the header tab. The tab activities read and write those
 * extras through their parent's intent, so the invoice is stored before any tab is added.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using Android.Support.V4.Content;
using Android.Graphics.Drawables;
using Android.Support.V4.View;
using Android.Support.V4.Widget;
using IXRIVAN.ViewAux;
using Android.Content;
using Android.Views;
using IXRIVAN.DAL;
using IXRIVAN.Parameters;


namespace IXRIVAN.Activities
{
    [Activity(Label = "فاکتور فروش", MainLauncher = false, Icon = "@drawable/icon", Theme = "@android:style/Theme.NoTitleBar")]
    class Factor_Activity : TabActivity
    {
        public TabHost _TabHost;
        protected override void OnCreate(Bundle bundle)
        {
            // x records the last step reached, and the catch hands it to the logger to locate a
            // failure; for example, if loading the invoice throws, the log gets "4".
            int x = 0;
            try
            {
                x = 1;
                base.OnCreate(bundle);

                x = 2;
                SetContentView(Resource.Layout.factor);
                x = 3;
                // A missing extra gives 0.
                int ID = Intent.GetIntExtra("PishFactor_ID", 0);
                x = 4;
                ClsPishFactor f = new ClsPishFactor(ID);
                x = 5;
                // A non-positive id means no stored invoice was loaded, so the type comes from the
                // FactorType string extra: it is parsed as a float and truncated to int, e.g. "3"
                // → 3f → 3, then cast to FactorTypes.
                if (f.Id <= 0)
                {
                    f.FactorType = (FactorTypes)(int)ParametersManagment.Parameter2float(Intent.GetStringExtra("FactorType"));
                }
                x = 6;
                // A temporary invoice starts its auto-save here without it being awaited, so tab
                // creation goes on while the save runs.
                if (f.IsTemp)
                    f.AutoSaveOnThread();


                // Stored before the tabs are created because the tab activities read it from this
                // intent.
                Factor = f;
                // Only a positive reception id loads a reception; otherwise ReceptionCLS is left
                // unset.
                if (f.ReceptionId > 0)
                    Reception = new ClsReception(f.ReceptionId);

                // Every listed type gets products, items and header tabs, which differ only in the
                // header icon. Sell and BackBuy also get a reception tab first and put
                // StartFromFactor on this intent before it. A type not listed adds no tabs.
                switch (f.FactorType)
                {
                    case FactorTypes.Sell:
                        x = 7;
                        Intent.PutExtra("StartFromFactor", "true");
                        x = 8;
                        CreateTab(typeof(Reception_Activity), "Factor_Reception", "", Resource.Drawable.SellReceptionTab);
                        x = 9;
                        CreateTab(typeof(Factor_Products_Activity), "PRDList", "", Resource.Drawable.Product);
                        x = 10;
                        CreateTab(typeof(Factor_Items_Activity), "FactorItems", "", Resource.Drawable.SellFactorTab);
                        x = 11;
                        CreateTab(typeof(Factor_Header_Activity), "FactorHeader", "", Resource.Drawable.SellFactorTitlesTab);
                        x = 12;
                        break;

                    case FactorTypes.Buy:
                        x = 13;
                        CreateTab(typeof(Factor_Products_Activity), "PRDList", "", Resource.Drawable.Product);
                        x = 14;
                        CreateTab(typeof(Factor_Items_Activity), "FactorItems", "", Resource.Drawable.SellFactorTab);
                        x = 15;
                        CreateTab(typeof(Factor_Header_Activity), "FactorHeader", "", Resource.Drawable.BuyFactorTab);
                        x = 16;
                        break;

                    case FactorTypes.BackBuy:
                        x = 17;
                        Intent.PutExtra("StartFromFactor", "true");
                        x = 18;
                        CreateTab(typeof(Reception_Activity), "Factor_Reception", "", Resource.Drawable.SellReceptionTab);
                        x = 19;
                        CreateTab(typeof(Factor_Products_Activity), "PRDList", "", Resource.Drawable.Product);
                        x = 20;
                        CreateTab(typeof(Factor_Items_Activity), "FactorItems", "", Resource.Drawable.SellFactorTab);
                        x = 21;
                        CreateTab(typeof(Factor_Header_Activity), "FactorHeader", "", Resource.Drawable.BackBuyFactorTab);
                        x = 22;
                        break;

                    case FactorTypes.BackSell:
                        x = 23;
                        CreateTab(typeof(Factor_Products_Activity), "PRDList", "", Resource.Drawable.Product);
                        x = 24;
                        CreateTab(typeof(Factor_Items_Activity), "FactorItems", "", Resource.Drawable.SellFactorTab);
                        x = 25;
                        CreateTab(typeof(Factor_Header_Activity), "FactorHeader", "", Resource.Drawable.BackSellFactorTab);
                        x = 26;
                        break;

                    case FactorTypes.PishFactor:
                        x = 27;
                        CreateTab(typeof(Factor_Products_Activity), "PRDList", "", Resource.Drawable.Product);
                        x = 28;
                        CreateTab(typeof(Factor_Items_Activity), "FactorItems", "", Resource.Drawable.SellFactorTab);
                        x = 29;
                        CreateTab(typeof(Factor_Header_Activity), "FactorHeader", "", Resource.Drawable.PishFactorTab);
                        x = 30;
                        break;
                }
                x = 31;
                x = 32;
                x = 33;
                x = 34;
                // Every case above adds a FactorHeader tab, so the header opens first whatever the
                // type.
                TabHost.SetCurrentTabByTag("FactorHeader");
                x = 35;
            }
            catch (System.Exception ex)
            {
                DAL.Loger.StartLog(ex, x.ToString());
            }
        }
        /// <summary>
        /// Adds one tab whose content is an activity of the given type, started by an intent with
        /// NewTask added; the tag is the key SetCurrentTabByTag looks up. Every caller passes an
        /// empty label, so the indicator shows only the icon. A failing step is logged with its
        /// step number, tag and label, and that tab is not added.
        /// </summary>
        private void CreateTab(Type activityType, string tag, string label, int drawableId)
        {
            int x = 0;

            try
            {
                Intent intent = new Intent(this, activityType);
                x = 1;
                intent.AddFlags(ActivityFlags.NewTask);
                x = 2;
                TabHost.TabSpec spec = TabHost.NewTabSpec(tag);
                x = 3;
                var drawable = ContextCompat.GetDrawable(this, drawableId);
                x = 4;
                spec.SetIndicator(label: label, icon: drawable);
                x = 5;
                spec.SetContent(intent);

                x = 6;
                TabHost.AddTab(spec);
                x = 7;

            }
            catch (System.Exception ex)
            {
                DAL.Loger.StartLog(ex, x.ToString() + "/tag:" + tag + "/label:" + label);
            }
        }


        /// <summary>
        /// Each get parses a new object from the XML extra, so a change to it lasts only once it is
        /// assigned back through the setter. A parse failure is logged and an empty invoice is
        /// returned; a failed write is logged and ignored.
        /// </summary>
        public ClsPishFactor Factor
        {
            get
            {
                try
                {
                    return ClsPishFactor.FromXml(Intent.GetStringExtra("PishFactorCLS"));
                }
                catch (System.Exception ex)
                {
                    DAL.Loger.StartLog(ex);
                    return new ClsPishFactor();
                }
            }
            set
            {
                try
                {
                    Intent.PutExtra("PishFactorCLS", value.ToXml());
                }
                catch (System.Exception ex)
                {
                    DAL.Loger.StartLog(ex);
                }
            }
        }
        /// <summary>
        /// Same XML round trip as Factor, kept under ReceptionCLS, with an empty reception returned
        /// when parsing fails.
        /// </summary>
        public ClsReception Reception
        {
            get
            {

                try
                {
                    return ClsReception.FromXml(Intent.GetStringExtra("ReceptionCLS"));
                }
                catch (System.Exception ex)
                {
                    DAL.Loger.StartLog(ex);
                    return new ClsReception();
                }
            }
            set
            {
                try
                {
                    Intent.PutExtra("ReceptionCLS", value.ToXml());
                }
                catch (System.Exception ex)
                {
                    DAL.Loger.StartLog(ex);
                }
            }
        }
    }
}
