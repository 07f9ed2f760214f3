using System;
using System.Globalization;
using System.Linq;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using IXRIVAN.Classes.Misc;
using IXRIVAN.DAL;
using IXRIVAN.ViewAux;

namespace IXRIVAN.Fragments
{
    /// <summary>
    /// Dialog that takes a product's quantity on the invoice, in its main unit (V1) or its second
    /// unit (V2), and reports both quantities through OnValueChanged.
    /// </summary>
    class NumberPickerDialogFragment : Android.Support.V4.App.DialogFragment
    {
        public enum VahedSelect { V1, V2 }

        public event EventHandler<ProductValueChangedEventArgs> OnValueChanged;

        int productId;
        short v2Id;
        VahedSelect vahed;
        ClsPishFactor factor;
        PersianTextView label;
        PersianEditText value;

        public static NumberPickerDialogFragment NewInstance(int productId, short v2Id, ClsPishFactor factor, VahedSelect vahed)
        {
            var fragment = new NumberPickerDialogFragment();
            fragment.productId = productId;
            fragment.v2Id = v2Id;
            fragment.factor = factor;
            fragment.vahed = vahed;
            return fragment;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.dialog_number_picker, container, false);
            label = view.FindViewById<PersianTextView>(Resource.Id.numberPicker_label);
            value = view.FindViewById<PersianEditText>(Resource.Id.numberPicker_value);
            var prd = new ClsProducts(productId);
            var line = factor?.Items.FirstOrDefault(x => x.ProductId == productId);
            double qt = line == null ? 0 : line.Quantity;
            if (vahed == VahedSelect.V2 && prd.V2Qt > 0)
            {
                label.Text = prd.Name + " (" + prd.V2Name + ")";
                qt = qt / prd.V2Qt;
            }
            else
            {
                label.Text = prd.Name + " (" + prd.VahedName + ")";
            }
            value.Text = Math.Round(qt, 4).ToString(CultureInfo.InvariantCulture);
            view.FindViewById<PersianTextView>(Resource.Id.numberPicker_ok).Click += Ok_Click;
            view.FindViewById<PersianTextView>(Resource.Id.numberPicker_cancel).Click += (s, e) => Dismiss();
            return view;
        }

        private void Ok_Click(object sender, EventArgs e)
        {
            float entered;
            if (!float.TryParse(value.Text.Replace("/", "."), NumberStyles.Float, CultureInfo.InvariantCulture, out entered) || entered < 0)
            {
                Toast.MakeText(Activity, "مقدار نادرست است", ToastLength.Long).Show();
                return;
            }
            var prd = new ClsProducts(productId);
            float qt = entered, qt2 = 0;
            if (prd.V2Qt > 0)
            {
                if (vahed == VahedSelect.V2)
                    qt = entered * prd.V2Qt;
                qt2 = qt / prd.V2Qt;
            }
            OnValueChanged?.Invoke(this, new ProductValueChangedEventArgs { ProductId = productId, Qt = qt, Qt2 = qt2, vId = v2Id, Pishfactor = factor });
            Dismiss();
        }
    }
}
