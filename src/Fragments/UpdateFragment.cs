/*
 * Shows, for each cached data set, when it was last synced and lets the user reload it, with a
 * spinner while the reload runs. OnCreateView inflates the layout and calls Initialize, which
 * binds each row's image, progress bar and date label to fields. Populate must run after
 * Initialize: it fills the labels from the Info.Settings timestamps, resumes the spinner for any
 * reload the DAL flags report as still running, and attaches the click handlers. Each handler
 * shows its spinner and starts a DAL.Cache reload task. That task's continuation calls the
 * matching After method, which posts back to the view to hide the spinner and re-read the
 * timestamp.
 */
using Android.App;
using Android.Views;
using Android.OS;
using Android.Widget;
using System;
using System.Globalization;
using IXRIVAN.ViewAux;
using IXRIVAN.Info;
using Android.Content.PM;

namespace IXRIVAN.Fragments
{
	internal class UpdateFragment : Fragment
	{
		/// <summary>
		/// One bar per row plus allProgress. Each row's bar is visible while its reload runs and is
		/// hidden by the matching After method, or by Populate when no reload is in progress.
		/// </summary>
		ProgressBar productProgress;
		ProgressBar userProgress;
		ProgressBar productGroupProgress;
		ProgressBar allProgress;
		ProgressBar customerProgress;
		ProgressBar customerGroupProgress;
		ProgressBar settingProgress;
		ProgressBar depotsProgress;
		ProgressBar gardeshProgress;
		ProgressBar accountsProgress;
		ProgressBar picturesProgress;


		/// <summary>
		/// Tappable images, one per row. Populate attaches the handler that starts that row's
		/// reload.
		/// </summary>
		ImageView productButton;
		ImageView userButton;
		ImageView productGroupButton;
		ImageView allButton;
		ImageView customerButton;
		ImageView customerGroupButton;
		ImageView settingButton;
		ImageView depotsButton;
		ImageView gardeshButton;
		ImageView accountsButton;
		ImageView picturesButton;

		/// <summary>
		/// Last-sync labels, one per row except the "all" row. Each is filled from its
		/// Info.Settings timestamp as Persian month/day plus short time.
		/// </summary>
		PersianTextView productDate;
		PersianTextView customerDate;
		PersianTextView prdGroupDate;
		PersianTextView cusGroupDate;
		PersianTextView accountsDate;
		PersianTextView userDate;
		PersianTextView settingDate;
		PersianTextView picturesDate;
		PersianTextView depotsDate;
		PersianTextView gardeshDate;

		/// <summary>
		/// Root scroll view of the layout; its click handler, Container_Click, has an empty body.
		/// </summary>
		ScrollView container;

		Activity context;



		public UpdateFragment()
		{
			context = Activity;
		}


		/// <summary>
		/// The view is inflated with attachToRoot false because the fragment host attaches the
		/// returned view itself. Initialize must come before Populate, since Populate dereferences
		/// every field Initialize assigns.
		/// </summary>
		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			View view = inflater.Inflate(Resource.Layout.update, container, false);
			Initialize(view);
			Populate();
			return view;
		}
		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
		}

		/// <summary>
		/// Returns a fragment with no arguments bundle. All displayed state is read from
		/// Info.Settings and the DAL flags when the view is created.
		/// </summary>
		public static UpdateFragment NewInstance()
		{
			UpdateFragment fragment = new UpdateFragment();
			return fragment;
		}


		/// <summary>
		/// Binds each row's three views by resource ID. FindViewById returns null for an ID absent
		/// from this layout, and Populate would then throw on first use of that field. The depots
		/// label is looked up under Resource.Id.depotDate.
		/// </summary>
		void Initialize(View view)
		{
			productButton = view.FindViewById<ImageView>(Resource.Id.productImg);
			productProgress = view.FindViewById<ProgressBar>(Resource.Id.productProgress);
			productDate = view.FindViewById<PersianTextView>(Resource.Id.productDate);

			productGroupButton = view.FindViewById<ImageView>(Resource.Id.productGroupImg);
			productGroupProgress = view.FindViewById<ProgressBar>(Resource.Id.productGroupProgress);
			prdGroupDate = view.FindViewById<PersianTextView>(Resource.Id.prdGroupDate);

			userButton = view.FindViewById<ImageView>(Resource.Id.userImg);
			userProgress = view.FindViewById<ProgressBar>(Resource.Id.userProgress);
			userDate = view.FindViewById<PersianTextView>(Resource.Id.userDate);

			customerButton = view.FindViewById<ImageView>(Resource.Id.customerImg);
			customerProgress = view.FindViewById<ProgressBar>(Resource.Id.customerProgress);
			customerDate = view.FindViewById<PersianTextView>(Resource.Id.customerDate);

			// The "all" row has an image and a progress bar but no date label.
			allButton = view.FindViewById<ImageView>(Resource.Id.allImg);
			allProgress = view.FindViewById<ProgressBar>(Resource.Id.allProgress);

			depotsButton = view.FindViewById<ImageView>(Resource.Id.depotsImg);
			depotsProgress = view.FindViewById<ProgressBar>(Resource.Id.depotsProgress);
			depotsDate = view.FindViewById<PersianTextView>(Resource.Id.depotDate);


			customerGroupButton = view.FindViewById<ImageView>(Resource.Id.customerGroupImg);
			customerGroupProgress = view.FindViewById<ProgressBar>(Resource.Id.customerGroupProgress);
			cusGroupDate = view.FindViewById<PersianTextView>(Resource.Id.cusGroupDate);


			settingButton = view.FindViewById<ImageView>(Resource.Id.settingImg);
			settingProgress = view.FindViewById<ProgressBar>(Resource.Id.settingProgress);
			settingDate = view.FindViewById<PersianTextView>(Resource.Id.settingDate);


			gardeshButton = view.FindViewById<ImageView>(Resource.Id.gardeshImg);
			gardeshProgress = view.FindViewById<ProgressBar>(Resource.Id.gardeshProgress);
			gardeshDate = view.FindViewById<PersianTextView>(Resource.Id.gardeshDate);


			accountsButton = view.FindViewById<ImageView>(Resource.Id.accountsImg);
			accountsProgress = view.FindViewById<ProgressBar>(Resource.Id.accountsProgress);
			accountsDate = view.FindViewById<PersianTextView>(Resource.Id.accountsDate);


			picturesButton = view.FindViewById<ImageView>(Resource.Id.picturesImg);
			picturesProgress = view.FindViewById<ProgressBar>(Resource.Id.picturesProgress);
			picturesDate = view.FindViewById<PersianTextView>(Resource.Id.picturesDate);

			container = view.FindViewById<ScrollView>(Resource.Id.container);

		}
		/// <summary>
		/// Runs once per created view. It writes the ten labels, settles each spinner's initial
		/// state from the DAL flags, and only then attaches click handlers.
		/// </summary>
		void Populate()
		{
			// PersianCalendar converts the Gregorian DateTime into Persian month and day numbers;
			// the year is not shown.
			PersianCalendar calendar1 = new PersianCalendar();

			// The month and day are ints joined without padding. A timestamp whose Persian date is
			// month 3, day 5 at 14:30, in a culture whose short time pattern is HH:mm, gives "3/5
			// 14:30". ToShortTimeString follows the current culture.
			productDate.Text = calendar1.GetMonth(Info.Settings.ProductsLastSync) + "/" + calendar1.GetDayOfMonth(Info.Settings.ProductsLastSync) + " " + Info.Settings.ProductsLastSync.ToShortTimeString();

			customerDate.Text = calendar1.GetMonth(Info.Settings.CustomersLastSync) + "/" + calendar1.GetDayOfMonth(Info.Settings.CustomersLastSync) + " " + Info.Settings.CustomersLastSync.ToShortTimeString();

			settingDate.Text = calendar1.GetMonth(Info.Settings.SettingsLastSync) + "/" + calendar1.GetDayOfMonth(Info.Settings.SettingsLastSync) + " " + Info.Settings.SettingsLastSync.ToShortTimeString();

			accountsDate.Text = calendar1.GetMonth(Info.Settings.HesabTreeLastSync) + "/" + calendar1.GetDayOfMonth(Info.Settings.HesabTreeLastSync) + " " + Info.Settings.HesabTreeLastSync.ToShortTimeString();

			userDate.Text = calendar1.GetMonth(Info.Settings.UsersLastSync) + "/" + calendar1.GetDayOfMonth(Info.Settings.UsersLastSync) + " " + Info.Settings.UsersLastSync.ToShortTimeString();

			picturesDate.Text = calendar1.GetMonth(Info.Settings.ImagesLastSync) + "/" + calendar1.GetDayOfMonth(Info.Settings.ImagesLastSync) + " " + Info.Settings.ImagesLastSync.ToShortTimeString();

			prdGroupDate.Text = calendar1.GetMonth(Info.Settings.ProductGroupsLastSync) + "/" + calendar1.GetDayOfMonth(Info.Settings.ProductGroupsLastSync) + " " + Info.Settings.ProductGroupsLastSync.ToShortTimeString();

			cusGroupDate.Text = calendar1.GetMonth(Info.Settings.CustomerGroupsLastSync) + "/" + calendar1.GetDayOfMonth(Info.Settings.CustomerGroupsLastSync) + " " + Info.Settings.CustomerGroupsLastSync.ToShortTimeString();

			depotsDate.Text = calendar1.GetMonth(Info.Settings.DepotsLastSync) + "/" + calendar1.GetDayOfMonth(Info.Settings.DepotsLastSync) + " " + Info.Settings.DepotsLastSync.ToShortTimeString();

			gardeshDate.Text = calendar1.GetMonth(Info.Settings.GardeshLastSync) + "/" + calendar1.GetDayOfMonth(Info.Settings.GardeshLastSync) + " " + Info.Settings.GardeshLastSync.ToShortTimeString();

			// The "all" bar starts hidden; AllButton_Click shows the individual row bars rather
			// than this one.
			allProgress.Visibility = ViewStates.Invisible;

			// Each Updating flag marks a reload still running in DAL, for example one started from
			// an earlier instance of this view. Calling the handler with null sender and args
			// makes the spinner visible and attaches a continuation that refreshes this view's
			// label. The handler also calls the DAL reload method again. The handlers ignore both
			// arguments.
			if (DAL.Cache.UpdatingCustGrp)
				CustomerGroupButton_Click(null, null);
			else
				customerGroupProgress.Visibility = ViewStates.Invisible;
			if (DAL.Cache.UpdatingCustomers)
				CustomerButton_Click(null, null);
			else
				customerProgress.Visibility = ViewStates.Invisible;
			if (DAL.Cache.UpdatingUser)
				UserButton_Click(null, null);
			else
				userProgress.Visibility = ViewStates.Invisible;
			if (DAL.Cache.UpdatingAppSettings)
				SettingButton_Click(null, null);
			else
				settingProgress.Visibility = ViewStates.Invisible;
			if (DAL.Cache.UpdatingProducts)
				ProductButton_Click(null, null);
			else
				productProgress.Visibility = ViewStates.Invisible;
			if (DAL.Cache.UpdatingDepots)
				DepotsButton_Click(null, null);
			else
				depotsProgress.Visibility = ViewStates.Invisible;
			if (DAL.Cache.UpdatingProductGroups)
				ProductGroupButton_Click(null, null);
			else
				productGroupProgress.Visibility = ViewStates.Invisible;
			if (DAL.Cache.UpdatingSanadDetTemp)
				GardeshButton_Click(null, null);
			else
				gardeshProgress.Visibility = ViewStates.Invisible;
			if (DAL.Cache.UpdatingHesabTree)
				AccountsButton_Click(null, null);
			else
				accountsProgress.Visibility = ViewStates.Invisible;
			// The pictures flag is read from DAL.Images, while the reload the handler starts goes
			// through DAL.Cache.ReloadImagesAsync.
			if (DAL.Images.UpdatingImages)
				PicturesButton_Click(null, null);
			else
				picturesProgress.Visibility = ViewStates.Invisible;


			// These are attached after the resume checks above, so those calls are direct calls,
			// not click events. Each OnCreateView inflates new views, so the handlers attach to
			// fresh objects each time.
			productButton.Click += ProductButton_Click;
			productGroupButton.Click += ProductGroupButton_Click;
			userButton.Click += UserButton_Click;
			customerButton.Click += CustomerButton_Click;
			allButton.Click += AllButton_Click;
			customerGroupButton.Click += CustomerGroupButton_Click;
			settingButton.Click += SettingButton_Click;
			depotsButton.Click += DepotsButton_Click;
			gardeshButton.Click += GardeshButton_Click;
			accountsButton.Click += AccountsButton_Click;
			picturesButton.Click += PicturesButton_Click;
			container.Click += Container_Click;


		}

		static object ob = new Object();

		void Container_Click(object sender, EventArgs e)
		{

		}
		/// <summary>
		/// Shows ten row spinners and starts all ten reloads without waiting on any of them. Each
		/// continuation fires on its own when its task finishes, so rows update in completion order
		/// rather than in the order listed.
		/// </summary>
		void AllButton_Click(object sender, EventArgs e)
		{
			// RunOnUiThread runs the action at once when called on the UI thread, as from a click,
			// and queues it otherwise.
			Activity.RunOnUiThread(() => depotsProgress.Visibility = ViewStates.Visible);
			Activity.RunOnUiThread(() => settingProgress.Visibility = ViewStates.Visible);
			Activity.RunOnUiThread(() => customerGroupProgress.Visibility = ViewStates.Visible);
			Activity.RunOnUiThread(() => customerProgress.Visibility = ViewStates.Visible);
			Activity.RunOnUiThread(() => userProgress.Visibility = ViewStates.Visible);
			Activity.RunOnUiThread(() => productGroupProgress.Visibility = ViewStates.Visible);
			Activity.RunOnUiThread(() => productProgress.Visibility = ViewStates.Visible);
			Activity.RunOnUiThread(() => gardeshProgress.Visibility = ViewStates.Visible);
			Activity.RunOnUiThread(() => accountsProgress.Visibility = ViewStates.Visible);
			Activity.RunOnUiThread(() => picturesProgress.Visibility = ViewStates.Visible);

			// ContinueWith with no options runs once the task completes, whether it succeeded,
			// faulted or was cancelled. The spinner is therefore hidden in every case, and the
			// label shows whatever timestamp Info.Settings holds at that moment.
			DAL.Cache.Reload_DepotsAsync().ContinueWith((result) => AfterDepots());
			DAL.Cache.Reload_AppSettingsAsync().ContinueWith((result) => AfterSetting());
			DAL.Cache.ReloadCustomer_GroupsAsync().ContinueWith((result) => AfterCustomerGroup());
			DAL.Cache.Reload_CustomersAsync().ContinueWith((result) => AfterCustomer());
			DAL.Cache.Reload_UserAsync().ContinueWith((result) => AfterUser());
			DAL.Cache.Reload_product_GroupsAsync().ContinueWith((result) => AfterProductGroup());
			DAL.Cache.Reload_ProductsAsync().ContinueWith((result) => AfterProduct());
			DAL.Cache.ReloadHesabTreeAsync().ContinueWith((result) => AfterAccounts());
			DAL.Cache.Reload_SanadDetTempAsync().ContinueWith((result) => AfterGardesh());
			DAL.Cache.ReloadImagesAsync().ContinueWith((result) => AfterPictures());
		}
		/// <summary>
		/// Every row handler follows the same steps: show the spinner, start the reload, then chain
		/// the After method as a continuation.
		/// </summary>
		void PicturesButton_Click(object sender, EventArgs e)
		{
			Activity.RunOnUiThread(() => picturesProgress.Visibility = ViewStates.Visible);
			DAL.Cache.ReloadImagesAsync().ContinueWith((result) => AfterPictures());
		}
		/// <summary>
		/// Continuations from ContinueWith are not marshalled to the UI thread, so the view changes
		/// go through View.Post, which queues them on the view's UI message loop.
		/// </summary>
		void AfterPictures()
		{
			PersianCalendar calendar1 = new PersianCalendar();
			picturesProgress.Post(() => picturesProgress.Visibility = ViewStates.Invisible);
			// The timestamp is read inside the posted lambda, so the label shows the value present
			// when the lambda runs on the UI thread, not when AfterPictures was called.
			picturesDate.Post(() => picturesDate.Text = calendar1.GetMonth(IXRIVAN.Info.Settings.ImagesLastSync) + "/" + calendar1.GetDayOfMonth(IXRIVAN.Info.Settings.ImagesLastSync) + " " + IXRIVAN.Info.Settings.ImagesLastSync.ToShortTimeString());
		}
		/// <summary>
		/// Reloads through DAL.Cache.ReloadHesabTreeAsync; the result appears in the accounts row.
		/// </summary>
		void AccountsButton_Click(object sender, EventArgs e)
		{
			Activity.RunOnUiThread(() => accountsProgress.Visibility = ViewStates.Visible);
			DAL.Cache.ReloadHesabTreeAsync().ContinueWith((result) => AfterAccounts());
		}
		/// <summary>
		/// Reads HesabTreeLastSync, the same timestamp Populate uses for accountsDate, so both
		/// paths produce identical text for an unchanged value.
		/// </summary>
		void AfterAccounts()
		{
			PersianCalendar calendar1 = new PersianCalendar();
			accountsProgress.Post(() => accountsProgress.Visibility = ViewStates.Invisible);
			accountsDate.Post(() => accountsDate.Text = calendar1.GetMonth(IXRIVAN.Info.Settings.HesabTreeLastSync) + "/" + calendar1.GetDayOfMonth(IXRIVAN.Info.Settings.HesabTreeLastSync) + " " + IXRIVAN.Info.Settings.HesabTreeLastSync.ToShortTimeString());
		}
		/// <summary>
		/// Reloads through DAL.Cache.Reload_SanadDetTempAsync. The resume check in Populate for
		/// this row uses DAL.Cache.UpdatingSanadDetTemp.
		/// </summary>
		void GardeshButton_Click(object sender, EventArgs e)
		{
			Activity.RunOnUiThread(() => gardeshProgress.Visibility = ViewStates.Visible);
			DAL.Cache.Reload_SanadDetTempAsync().ContinueWith((result) => AfterGardesh());
		}
		/// <summary>
		/// The label comes from GardeshLastSync, not from a SanadDetTemp-named setting.
		/// </summary>
		void AfterGardesh()
		{
			PersianCalendar calendar1 = new PersianCalendar();
			gardeshProgress.Post(() => gardeshProgress.Visibility = ViewStates.Invisible);
			gardeshDate.Post(() => gardeshDate.Text = calendar1.GetMonth(IXRIVAN.Info.Settings.GardeshLastSync) + "/" + calendar1.GetDayOfMonth(IXRIVAN.Info.Settings.GardeshLastSync) + " " + IXRIVAN.Info.Settings.GardeshLastSync.ToShortTimeString());
		}
		/// <summary>
		/// Also started by AllButton_Click, so a tap here during an "all" reload starts a second
		/// call to Reload_DepotsAsync.
		/// </summary>
		void DepotsButton_Click(object sender, EventArgs e)
		{
			Activity.RunOnUiThread(() => depotsProgress.Visibility = ViewStates.Visible);
			DAL.Cache.Reload_DepotsAsync().ContinueWith((result) => AfterDepots());
		}
		/// <summary>
		/// The two posts are queued separately on their own views, so the spinner can disappear one
		/// message before the label text changes.
		/// </summary>
		void AfterDepots()
		{
			PersianCalendar calendar1 = new PersianCalendar();
			depotsProgress.Post(() => depotsProgress.Visibility = ViewStates.Invisible);
			depotsDate.Post(() => depotsDate.Text = calendar1.GetMonth(IXRIVAN.Info.Settings.DepotsLastSync) + "/" + calendar1.GetDayOfMonth(IXRIVAN.Info.Settings.DepotsLastSync) + " " + IXRIVAN.Info.Settings.DepotsLastSync.ToShortTimeString());
		}
		/// <summary>
		/// Reloads app settings. In AllButton_Click this row's reload is started second, after
		/// depots.
		/// </summary>
		void SettingButton_Click(object sender, EventArgs e)
		{
			Activity.RunOnUiThread(() => settingProgress.Visibility = ViewStates.Visible);
			DAL.Cache.Reload_AppSettingsAsync().ContinueWith((result) => AfterSetting());
		}
		/// <summary>
		/// The label is refreshed from SettingsLastSync at the moment the posted lambda runs.
		/// </summary>
		void AfterSetting()
		{
			PersianCalendar calendar1 = new PersianCalendar();
			settingProgress.Post(() => settingProgress.Visibility = ViewStates.Invisible);
			settingDate.Post(() => settingDate.Text = calendar1.GetMonth(IXRIVAN.Info.Settings.SettingsLastSync) + "/" + calendar1.GetDayOfMonth(IXRIVAN.Info.Settings.SettingsLastSync) + " " + IXRIVAN.Info.Settings.SettingsLastSync.ToShortTimeString());
		}
		/// <summary>
		/// The resume check in Populate for this row uses DAL.Cache.UpdatingCustGrp.
		/// </summary>
		void CustomerGroupButton_Click(object sender, EventArgs e)
		{
			Activity.RunOnUiThread(() => customerGroupProgress.Visibility = ViewStates.Visible);
			DAL.Cache.ReloadCustomer_GroupsAsync().ContinueWith((result) => AfterCustomerGroup());
		}
		void AfterCustomerGroup()
		{
			PersianCalendar calendar1 = new PersianCalendar();
			// Wrapping the lambda in new Action selects the same Post overload the bare lambdas
			// elsewhere use, so the behaviour matches the other After methods.
			customerGroupProgress.Post(new Action(() => customerGroupProgress.Visibility = ViewStates.Invisible));
			cusGroupDate.Post(new Action(() => cusGroupDate.Text = calendar1.GetMonth(IXRIVAN.Info.Settings.CustomerGroupsLastSync) + "/" + calendar1.GetDayOfMonth(IXRIVAN.Info.Settings.CustomerGroupsLastSync) + " " + IXRIVAN.Info.Settings.CustomerGroupsLastSync.ToShortTimeString()));
		}
		/// <summary>
		/// Reloads through DAL.Cache.Reload_CustomersAsync; the customer-group row is updated
		/// independently by its own handler.
		/// </summary>
		void CustomerButton_Click(object sender, EventArgs e)
		{
			Activity.RunOnUiThread(() => customerProgress.Visibility = ViewStates.Visible);
			DAL.Cache.Reload_CustomersAsync().ContinueWith((result) => AfterCustomer());
		}
		/// <summary>
		/// The PersianCalendar instance is captured by the posted lambda and used on the UI thread
		/// when it runs.
		/// </summary>
		void AfterCustomer()
		{
			PersianCalendar calendar1 = new PersianCalendar();

			customerProgress.Post(() => customerProgress.Visibility = ViewStates.Invisible);
			customerDate.Post(() => customerDate.Text = calendar1.GetMonth(IXRIVAN.Info.Settings.CustomersLastSync) + "/" + calendar1.GetDayOfMonth(IXRIVAN.Info.Settings.CustomersLastSync) + " " + IXRIVAN.Info.Settings.CustomersLastSync.ToShortTimeString());
		}
		/// <summary>
		/// Reloads through DAL.Cache.Reload_UserAsync; Populate resumes this row when
		/// DAL.Cache.UpdatingUser is set.
		/// </summary>
		void UserButton_Click(object sender, EventArgs e)
		{
			Activity.RunOnUiThread(() => userProgress.Visibility = ViewStates.Visible);
			DAL.Cache.Reload_UserAsync().ContinueWith((result) => AfterUser());
		}
		/// <summary>
		/// The label is refreshed from UsersLastSync, posted as an explicit Action like
		/// AfterCustomerGroup.
		/// </summary>
		void AfterUser()
		{
			PersianCalendar calendar1 = new PersianCalendar();
			userProgress.Post(new Action(() => userProgress.Visibility = ViewStates.Invisible));
			userDate.Post(new Action(() => userDate.Text = calendar1.GetMonth(IXRIVAN.Info.Settings.UsersLastSync) + "/" + calendar1.GetDayOfMonth(IXRIVAN.Info.Settings.UsersLastSync) + " " + IXRIVAN.Info.Settings.UsersLastSync.ToShortTimeString()));
		}
		/// <summary>
		/// Reloads through DAL.Cache.Reload_product_GroupsAsync; the result is shown in
		/// prdGroupDate.
		/// </summary>
		void ProductGroupButton_Click(object sender, EventArgs e)
		{
			Activity.RunOnUiThread(() => productGroupProgress.Visibility = ViewStates.Visible);
			DAL.Cache.Reload_product_GroupsAsync().ContinueWith((result) => AfterProductGroup());
		}
		/// <summary>
		/// The label is refreshed from ProductGroupsLastSync once the posted lambda runs on the UI
		/// thread.
		/// </summary>
		void AfterProductGroup()
		{
			PersianCalendar calendar1 = new PersianCalendar();
			productGroupProgress.Post(() => productGroupProgress.Visibility = ViewStates.Invisible);
			prdGroupDate.Post(() => prdGroupDate.Text = calendar1.GetMonth(IXRIVAN.Info.Settings.ProductGroupsLastSync) + "/" + calendar1.GetDayOfMonth(IXRIVAN.Info.Settings.ProductGroupsLastSync) + " " + IXRIVAN.Info.Settings.ProductGroupsLastSync.ToShortTimeString());
		}
		/// <summary>
		/// Reloads products, which is both the first row bound in Initialize and the one
		/// AllButton_Click starts seventh.
		/// </summary>
		void ProductButton_Click(object sender, EventArgs e)
		{
			Activity.RunOnUiThread(() => productProgress.Visibility = ViewStates.Visible);
			DAL.Cache.Reload_ProductsAsync().ContinueWith((result) => AfterProduct());
		}
		/// <summary>
		/// As with every After method, it runs even when the reload fails, so a spinner is never
		/// left visible by an unfinished continuation.
		/// </summary>
		void AfterProduct()
		{
			PersianCalendar calendar1 = new PersianCalendar();
			productProgress.Post(() => productProgress.Visibility = ViewStates.Invisible);
			productDate.Post(() => productDate.Text = calendar1.GetMonth(IXRIVAN.Info.Settings.ProductsLastSync) + "/" + calendar1.GetDayOfMonth(IXRIVAN.Info.Settings.ProductsLastSync) + " " + IXRIVAN.Info.Settings.ProductsLastSync.ToShortTimeString());
		}
	}
}
