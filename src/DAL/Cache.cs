/*
 * Keeps local copies of server data (settings, users, customers, products, stock, accounts,
 * document details, images) in step with several web service proxies, and sends locally made
 * records back to the server. Each area has a public starter that raises an Updating state event
 * and runs a private worker through Task.Run. The worker's Task is kept in a static field, and the
 * field's status stops a second run from starting while one is queued or running. Workers log in,
 * read the server time, fetch the records changed since a stored last-sync time, bulk-save them
 * and move that time forward on success. The cached lists load lazily from the local database and
 * raise count events when their size changes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Firebase.Crash;
using IXRIVAN.Activities;
using IXRIVAN.Classes;
using IXRIVAN.Classes.Misc;
using IXRIVAN.Enum;
using IXRIVAN.Info;
using IXRIVAN.galtemex.Factor;
using IXRIVAN.galtemex.FileManagement;
using IXRIVAN.galtemex.Hesab;
using IXRIVAN.galtemex.IxriVan;
using IXRIVAN.galtemex.Payment;
using IXRIVAN.galtemex.Products;
using IXRIVAN.galtemex.Reception;
using IXRIVAN.galtemex.Reports;

namespace IXRIVAN.DAL
{
	internal class Cache
	{
		/// <summary>
		/// Count events are raised with a null sender and carry the new total. They fire only after
		/// a refresh whose count differs from the one before. Several are raised from inside
		/// workers, so handlers run on a pool thread and must marshal to the UI thread themselves
		/// if they touch views.
		/// </summary>
		public static event EventHandler<CountChangedEventArgs> CustomerCountChanged;

		public static event EventHandler<CountChangedEventArgs> ProductCountChanged;

		public static event EventHandler<CountChangedEventArgs> PishfactorCountChanged;

		public static event EventHandler<CountChangedEventArgs> SellCountChanged;

		public static event EventHandler<CountChangedEventArgs> BuyCountChanged;

		public static event EventHandler<CountChangedEventArgs> BackSellCountChanged;

		public static event EventHandler<CountChangedEventArgs> BackBuyCountChanged;

		/// <summary>
		/// State events carry Updating when a starter launches work and NotUpdating when the worker
		/// ends. The Updating event fires on the caller's thread. The NotUpdating one fires on the
		/// pool thread that ran the worker.
		/// </summary>
		public static event EventHandler<StateChangedEventArgs> ImagesStateChanged;

		public static event EventHandler<StateChangedEventArgs> UserStateChanged;

		public static event EventHandler<StateChangedEventArgs> ProductStateChanged;

		public static event EventHandler<StateChangedEventArgs> ProductGroupStateChanged;

		public static event EventHandler<StateChangedEventArgs> CustomerStateChanged;

		public static event EventHandler<StateChangedEventArgs> CustomerGroupStateChanged;

		public static event EventHandler<StateChangedEventArgs> HesabTreeStateChanged;

		public static event EventHandler<StateChangedEventArgs> SettingsStateChanged;

		public static event EventHandler<StateChangedEventArgs> DepotStateChanged;

		public static event EventHandler<StateChangedEventArgs> SanadDetailStateChanged;


		/// <summary>
		/// Runs one full sync pass. An empty user name or password makes it return before anything
		/// starts. App settings and then product groups are awaited one after the other. The other
		/// reloads and the upload loops are started and left running. Only the customer and product
		/// reloads are collected in taskList, so the image step can wait for them.
		/// </summary>
		public static async Task LoadAllData()
		{
			var taskList = new List<Task>();
			try
			{
				if (LoginInfo.UserName == "" || LoginInfo.Password == "")
				{
					return;
				}

				// Awaiting here means the settings saved in this pass are in the local store
				// before any later step starts.
				await Reload_AppSettings();

				await Reload_product_GroupsAsync();

				Reload_User();

				taskList.Add(Reload_CustomersAsync());

				ReloadCustomer_Title();

				ReloadCustomer_Groups();

				taskList.Add(Reload_ProductsAsync());

				Reload_Product_Vahed();

				// This second call starts another title reload only if the first one has already
				// left the Running and WaitingToRun states. Otherwise it does nothing.
				ReloadCustomer_Title();

				Reload_Depot();

				SendPishFactor2Server();
				SendReception2Server();
				SendPayment2Server();
				SendGps2Server();
				SyncAndroidTime();
				SendErrors2Server();
				SendScripts2Server();

				// The image lists read the cached Products and the local customer rows, so they
				// are built only after both reloads finish. ContinueWith here yields a Task<Task>
				// that is not unwrapped. This await therefore ends once ReloadImagesAsync has
				// returned its task, not when the downloads finish.
				await Task.WhenAll(taskList).ContinueWith(t => ReloadImagesAsync());

				// Not awaited. The account tree reload runs first and the document detail reload
				// starts after it, while LoadAllData may already have returned.
				ReloadHesabTreeAsync().ContinueWith(result => Reload_SanadDetTempAsync());
			}
			catch (Exception ex)
			{
				Loger.StartLog(ex);
				FirebaseCrash.Report(ex);

				// Replacing these fields with fresh unstarted tasks sets their status to Created.
				// The matching Updating properties then read false, and the next starter call
				// launches new work.
				_tPrd = new Task(Reload_Products_private);
				_tPrdgrp = new Task(Reload_Product_Groups_Private);
				_tPrdVahed = new Task(Reload_Product_Vahed_Private);
				_tCus = new Task(Reload_Customers_Private);
				_tCusTitle = new Task(ReloadCustomer_Title_Private);
				_tCusGrp = new Task(ReloadCustomer_Groups_Private);
				_tDepot = new Task(Reload_Depot_Private);
				_tPishFactor2Server = new Task(SendPishFactor2Server_Private);
				_tApps = new Task(Reload_AppSettings_Private);
				_tHTree = new Task(Reload_HesabTree_private);
				_tSanadDetTemp = new Task(Reload_SanadDetTemp_Private);
			}
		}


		/// <summary>
		/// Each Updating property reports whether its task field is Running or WaitingToRun.
		/// Unstarted field values (Created) and finished runs (RanToCompletion, Faulted, Canceled)
		/// all read false, which lets the starter launch a new run.
		/// </summary>
		public static bool UpdatingUser
		{
			get
			{
				if (_tUser.Status is TaskStatus.Running or TaskStatus.WaitingToRun)
				{
					return true;
				}

				return false;
			}
		}

		public static bool UpdatingDepots
		{
			get
			{
				if (_tDepot.Status is TaskStatus.Running or TaskStatus.WaitingToRun)
				{
					return true;
				}

				return false;
			}
		}

		public static bool UpdatingProductGroups
		{
			get
			{
				if (_tPrdgrp.Status is TaskStatus.Running or TaskStatus.WaitingToRun)
				{
					return true;
				}

				return false;
			}
		}

		public static bool UpdatingAppSettings
		{
			get
			{
				if (_tApps.Status is TaskStatus.Running or TaskStatus.WaitingToRun)
				{
					return true;
				}

				return false;
			}
		}


		/// <summary>
		/// Only Reload_PRDAnbarRelation assigns this field. Reload_Products_private calls the stock
		/// worker directly without touching it, so this property reads false during that run.
		/// </summary>
		public static bool UpdatingPrdAnbarRelation
		{
			get
			{
				if (_tPrdAnbarRelation.Status is TaskStatus.Running or TaskStatus.WaitingToRun)
				{
					return true;
				}

				return false;
			}
		}

		public static bool UpdatingSanadDetTemp
		{
			get
			{
				if (_tSanadDetTemp.Status is TaskStatus.Running or TaskStatus.WaitingToRun)
				{
					return true;
				}

				return false;
			}
		}

		public static bool UpdatingCustomers
		{
			get
			{
				if (_tCus.Status is TaskStatus.Running or TaskStatus.WaitingToRun)
				{
					return true;
				}

				return false;
			}
		}

		public static bool UpdatingCustGrp
		{
			get
			{
				if (_tCusGrp.Status is TaskStatus.Running or TaskStatus.WaitingToRun)
				{
					return true;
				}

				return false;
			}
		}

		/// <summary>
		/// Also counts WaitingForActivation. ReloadImagesAsync stores the proxy task that Task.Run
		/// returns for an async delegate, and that proxy reports WaitingForActivation, not Running,
		/// while the inner work is in progress.
		/// </summary>
		public static bool UpdatingImages
		{
			get
			{
				if (_tImages.Status is TaskStatus.Running or TaskStatus.WaitingToRun or TaskStatus.WaitingForActivation)
				{
					return true;
				}

				return false;
			}
		}

		/// <summary>
		/// True while customers or products are reloading. No other area is included.
		/// </summary>
		public static bool Updating
		{
			get
			{
				if (UpdatingCustomers || UpdatingProducts)
				{
					return true;
				}

				return false;
			}
		}

		public static bool UpdatingHesabTree
		{
			get
			{
				if (_tHTree.Status is TaskStatus.Running or TaskStatus.WaitingToRun)
				{
					return true;
				}

				return false;
			}
		}

		public static bool UpdatingProducts
		{
			get
			{
				if (_tPrd.Status is TaskStatus.Running or TaskStatus.WaitingToRun)
				{
					return true;
				}

				return false;
			}
		}

		/// <summary>
		/// Returns the current images task, either the one just started or one already in progress,
		/// so callers can await it. The task set here runs the synchronous _ReloadImages, whose
		/// status is Running while it works.
		/// </summary>
		public static Task ReloadImages()
		{
			if (!UpdatingImages)
			{
				ImagesStateChanged?.Invoke(null, new StateChangedEventArgs(DataLoadState.Updating));
				_tImages = Task.Run(() => { _ReloadImages(); });
			}

			return _tImages;
		}

		/// <summary>
		/// Unlike ReloadImages, this waits for the run, including one already in progress, and
		/// absorbs its failures. Network errors are dropped silently; other errors are logged and
		/// reported.
		/// </summary>
		public static async Task ReloadImagesAsync()
		{
			if (!UpdatingImages)
			{
				ImagesStateChanged?.Invoke(null, new StateChangedEventArgs(DataLoadState.Updating));
				_tImages = Task.Run(_ReloadImagesAsync);
			}

			try
			{
				await _tImages;
			}
			catch (System.Net.WebException)
			{
			}
			catch (Exception e)
			{
				Loger.StartLog(e);
				FirebaseCrash.Report(e);
			}
		}


		/// <summary>
		/// Builds one download list from the four image areas and hands it to Images.LoadImages.
		/// The server time is read before the lists are built, and ImagesLastSync is set to it only
		/// after loading returns. A network failure therefore leaves the previous sync time in
		/// place.
		/// </summary>
		private static void _ReloadImages()
		{
			try
			{
				FileManagment service = new FileManagment
				{
					CookieContainer = new System.Net.CookieContainer()
				};
				bool ret = service.Login2(LoginInfo.UserName, LoginInfo.Password, LoginInfo.ExtentionFileManagement);
				if (!ret)
				{
					return;
				}

				DateTime serverTime = service.ServerTime();
				var list = GetProductImageDownloadList(service);
				list.AddRange(GetCustomerFaceImageDownloadList(service));
				list.AddRange(GetCustomerSignatureIageDownloadList(service));
				list.AddRange(GetProductGroupImageDownloadList(service));
				Images.LoadImages(list);
				Settings.ImagesLastSync = serverTime;
			}
			catch (System.Net.WebException)
			{
			}
			catch (Exception e)
			{
				Loger.StartLog(e);
				FirebaseCrash.Report(e);
			}

			ImagesStateChanged?.Invoke(null, new StateChangedEventArgs(DataLoadState.NotUpdating));
		}

		/// <summary>
		/// Same flow as _ReloadImages, except that loading goes through Images.LoadImagesAsync and
		/// is awaited.
		/// </summary>
		private static async Task _ReloadImagesAsync()
		{
			try
			{
				FileManagment service = new FileManagment
				{
					CookieContainer = new System.Net.CookieContainer()
				};
				service.Login2(LoginInfo.UserName, LoginInfo.Password, LoginInfo.ExtentionFileManagement);
				DateTime serverTime = service.ServerTime();
				var list = GetProductImageDownloadList(service);
				list.AddRange(GetCustomerFaceImageDownloadList(service));
				list.AddRange(GetCustomerSignatureIageDownloadList(service));
				list.AddRange(GetProductGroupImageDownloadList(service));
				await Images.LoadImagesAsync(list);
				Settings.ImagesLastSync = serverTime;
			}
			catch (System.Net.WebException)
			{
			}
			catch (Exception e)
			{
				Loger.StartLog(e);
				FirebaseCrash.Report(e);
			}

			ImagesStateChanged?.Invoke(null, new StateChangedEventArgs(DataLoadState.NotUpdating));
		}

		/// <summary>
		/// Chooses the product images to download. Only products with a non-empty Pic are
		/// considered. Each one is paired with the first local image row of the same file name, or
		/// with a new ClsImage when none exists. A server file is queued only when its name matches
		/// and it is both newer than the paired row and has a different CRC.
		/// </summary>
		private static List<WebFileInfo> GetProductImageDownloadList(FileManagment service)
		{
			List<WebFileInfo> downloadList = new List<WebFileInfo>();
			WebFileInfo[] files = service.File_ListByPart(FileManagment_Parts.Pic_PRD);
			Dictionary<ClsProducts, ClsImage> items = new Dictionary<ClsProducts, ClsImage>();
			List<ClsImage> localImages = ClsImage.GetAll(FileManagment_Parts.Pic_PRD);
			List<ClsProducts> prdList = Products.Where(x => !string.IsNullOrEmpty(x.Pic)).ToList();
			foreach (ClsProducts item in prdList)
			{
				var matches = localImages.Where(x => x.FileName == item.Pic);
				if (matches.Count() > 0)
				{
					items.Add(item, matches.ToArray()[0]);
				}
				else
				{
					items.Add(item, new ClsImage());
				}
			}

			// Loops over a copy of the keys, and only the first server file with the product's
			// name is compared. Example: local photo.jpg from day 1 with CRC A and server
			// photo.jpg from day 3 with CRC B is queued. Day 3 with CRC A is skipped.
			foreach (ClsProducts item in items.Keys.ToList())
			{
				var matches = files.Where(x => x.FileName == item.Pic).ToList();
				if (matches.Any() && (matches.First().Modified > items[item].Modified &&
				                matches.First().CRC != items[item].CRC))
				{
					downloadList.Add(matches.First());
				}
			}

			return downloadList;
		}

		/// <summary>
		/// Same selection rule as the product list. It is applied to the customers returned by
		/// GetAllWithFacePics and matched on PicFace against the customer picture area.
		/// </summary>
		private static List<WebFileInfo> GetCustomerFaceImageDownloadList(FileManagment service)
		{
			List<WebFileInfo> downloadList = new List<WebFileInfo>();
			WebFileInfo[] files = service.File_ListByPart(FileManagment_Parts.PicCustomers);
			Dictionary<ClsCustomerDetail, ClsImage> items = new Dictionary<ClsCustomerDetail, ClsImage>();
			List<ClsCustomerDetail> cusList = ClsCustomerDetail.GetAllWithFacePics();
			List<ClsImage> localImages = ClsImage.GetAll(FileManagment_Parts.PicCustomers);
			foreach (ClsCustomerDetail item in cusList)
			{
				var matches = localImages.Where(x => x.FileName == item.PicFace);
				if (matches.Count() > 0)
				{
					items.Add(item, matches.ToArray()[0]);
				}
				else
				{
					items.Add(item, new ClsImage());
				}
			}

			foreach (ClsCustomerDetail item in items.Keys.ToList())
			{
				var matches = files.Where(x => x.FileName == item.PicFace).ToList();
				if (matches.Any() && (matches.First().Modified > items[item].Modified &&
				                matches.First().CRC != items[item].CRC))
				{
					downloadList.Add(matches.First());
				}
			}

			return downloadList;
		}

		/// <summary>
		/// Same selection rule, applied to the customers returned by GetAllWithSignaturePics and
		/// matched on PicSign against the signature area.
		/// </summary>
		private static List<WebFileInfo> GetCustomerSignatureIageDownloadList(FileManagment service)
		{
			List<WebFileInfo> downloadList = new List<WebFileInfo>();
			WebFileInfo[] files = service.File_ListByPart(FileManagment_Parts.PicSign);
			Dictionary<ClsCustomerDetail, ClsImage> items = new Dictionary<ClsCustomerDetail, ClsImage>();
			List<ClsCustomerDetail> cusList = ClsCustomerDetail.GetAllWithSignaturePics();
			List<ClsImage> localImages = ClsImage.GetAll(FileManagment_Parts.PicSign);
			foreach (ClsCustomerDetail item in cusList)
			{
				var matches = localImages.Where(x => x.FileName == item.PicSign);
				if (matches.Count() > 0)
				{
					items.Add(item, matches.ToArray()[0]);
				}
				else
				{
					items.Add(item, new ClsImage());
				}
			}

			foreach (ClsCustomerDetail item in items.Keys.ToList())
			{
				var matches = files.Where(x => x.FileName == item.PicSign).ToList();
				if (matches.Any() && (matches.First().Modified > items[item].Modified &&
				                matches.First().CRC != items[item].CRC))
				{
					downloadList.Add(matches.First());
				}
			}

			return downloadList;
		}

		/// <summary>
		/// Same selection rule, applied to the product groups returned by GetAllWithPics and
		/// matched on Pic against the group picture area.
		/// </summary>
		private static List<WebFileInfo> GetProductGroupImageDownloadList(FileManagment service)
		{
			List<WebFileInfo> downloadList = new List<WebFileInfo>();
			WebFileInfo[] files = service.File_ListByPart(FileManagment_Parts.Pic_PrdGroup);
			Dictionary<ClsPrdGroup, ClsImage> items = new Dictionary<ClsPrdGroup, ClsImage>();
			List<ClsPrdGroup> grpList = ClsPrdGroup.GetAllWithPics();
			List<ClsImage> localImages = ClsImage.GetAll(FileManagment_Parts.Pic_PrdGroup);
			foreach (ClsPrdGroup item in grpList)
			{
				var matches = localImages.Where(x => x.FileName == item.Pic);
				if (matches.Count() > 0)
				{
					items.Add(item, matches.ToArray()[0]);
				}
				else
				{
					items.Add(item, new ClsImage());
				}
			}

			foreach (ClsPrdGroup item in items.Keys.ToList())
			{
				var matches = files.Where(x => x.FileName == item.Pic).ToList();
				if (matches.Any() && (matches.First().Modified > items[item].Modified &&
				                matches.First().CRC != items[item].CRC))
				{
					downloadList.Add(matches.First());
				}
			}

			return downloadList;
		}

		/// <summary>
		/// Returns the settings task, new or already running, so callers such as LoadAllData can
		/// await it. The try/catch covers only raising the event and scheduling the work. Failures
		/// inside the worker end up on the returned task, not here.
		/// </summary>
		public static Task Reload_AppSettings()
		{
			if (!UpdatingAppSettings)
			{
				try
				{
					SettingsStateChanged?.Invoke(null, new StateChangedEventArgs(DataLoadState.Updating));
					_tApps = Task.Run(() => { Reload_AppSettings_Private(); });
				}
				catch (Exception ex)
				{
					Loger.StartLog(ex);
					FirebaseCrash.Report(ex);
				}
			}

			return _tApps;
		}

		/// <summary>
		/// Awaits with no catch, so an exception stored on _tApps reaches the caller. The other
		/// Async starters in this class catch and log such exceptions.
		/// </summary>
		public static async Task Reload_AppSettingsAsync()
		{
			if (!UpdatingAppSettings)
			{
				SettingsStateChanged?.Invoke(null, new StateChangedEventArgs(DataLoadState.Updating));
				_tApps = Task.Run(() => { Reload_AppSettings_Private(); });
			}

			await _tApps;
		}

		/// <summary>
		/// Returns the user task, new or already running. LoadAllData starts it without awaiting
		/// it.
		/// </summary>
		public static Task Reload_User()
		{
			if (!UpdatingUser)
			{
				try
				{
					UserStateChanged?.Invoke(null, new StateChangedEventArgs(DataLoadState.Updating));
					_tUser = Task.Run(() => { Reload_User_Private(); });
				}
				catch (Exception ex)
				{
					Loger.StartLog(ex);
					FirebaseCrash.Report(ex);
				}
			}

			return _tUser;
		}

		public static async Task Reload_UserAsync()
		{
			if (!UpdatingUser)
			{
				UserStateChanged?.Invoke(null, new StateChangedEventArgs(DataLoadState.Updating));
				_tUser = Task.Run(() => { Reload_User_Private(); });
			}

			try
			{
				await _tUser;
			}
			catch (Exception e)
			{
				Loger.StartLog(e);
				FirebaseCrash.Report(e);
			}
		}


		/// <summary>
		/// Fetches the settings changed since SettingsLastSync and bulk-saves them as name/value
		/// pairs. serverTime is read before the query, so a change made on the server between that
		/// moment and the query is fetched again next time instead of being missed. currentLine
		/// holds the last step reached, and the catch writes it to the log.
		/// </summary>
		private static void Reload_AppSettings_Private()
		{
			var currentLine = 0;
			Stopwatch stopper = new Stopwatch();
			Stopwatch stopperWeb = new Stopwatch();
			stopper.Start();
			try
			{
				// ServicePointManager settings are process-wide, so this affects later HTTP
				// requests in the whole app, not only this proxy.
				System.Net.ServicePointManager.Expect100Continue = true;
				currentLine = 1;
				IxriVan service = new IxriVan();
				currentLine = 2;

				service.Timeout = 99999;
				service.EnableDecompression = true;
				currentLine = 3;
				service.CookieContainer = new System.Net.CookieContainer();
				currentLine = 4;
				stopperWeb.Start();
				if (!service.Login2(LoginInfo.UserName, LoginInfo.Password, LoginInfo.ExtentionIxriVan))
				{
					SettingsStateChanged?.Invoke(null, new StateChangedEventArgs(DataLoadState.NotUpdating));
					return;
				}

				currentLine = 5;
				DateTime serverTime = service.ServerTime();
				currentLine = 6;
				currentLine = 7;
				WebApplicationSetting[] wAlist = service.AppSettings_List(Settings.SettingsLastSync);
				stopperWeb.Stop();
				currentLine = 8;
				List<ClsSetting> l = new List<ClsSetting>();
				foreach (WebApplicationSetting wA in wAlist)
				{
					l.Add(new ClsSetting(wA.Name, wA.Val));
				}

				bool success = ClsSetting.BulkSave(l);
				currentLine = 12;
				if (success)
				{
					// Moves forward only when BulkSave reports success, so a failed save asks for
					// the same time window again on the next pass.
					Settings.SettingsLastSync = serverTime;
					currentLine = 13;
				}

				currentLine = 14;
			}
			catch (System.Net.WebException)
			{
			}
			catch (Exception e)
			{
				Loger.StartLog(e, currentLine.ToString());
				FirebaseCrash.Report(e);
			}

			// Every run that reaches this point sends one timing event with the total duration,
			// the time from login start to list received, and their ratio. Example: 1.2 s in the
			// service out of 2.0 s total gives a ratio of 0.600, since N3 keeps three decimals.
			SettingsStateChanged?.Invoke(null, new StateChangedEventArgs(DataLoadState.NotUpdating));
			stopper.Stop();
			var elapsedTime = stopper.Elapsed;
			var elapsedTimeInWeb = stopperWeb.Elapsed;
			var bundle = new Android.OS.Bundle();
			bundle.PutString("method_name", "App settings");
			bundle.PutString("total_time_seconds", elapsedTime.TotalSeconds.ToString("N3"));
			bundle.PutString("service_time_seconds", elapsedTimeInWeb.TotalSeconds.ToString("N3"));
			bundle.PutString("ratio", (elapsedTimeInWeb.TotalSeconds / elapsedTime.TotalSeconds).ToString("N3"));
			bundle.PutString("username", LoginInfo.UserName);
			Main_Activity.SendFirebaseEvent("Webservice_Update_Performance", bundle);
		}

		/// <summary>
		/// Returns the customer task, new or already running. RegisterCustomer calls this and does
		/// not wait for it.
		/// </summary>
		public static Task Reload_Customers()
		{
			if (!UpdatingCustomers)
			{
				try
				{
					CustomerStateChanged?.Invoke(null, new StateChangedEventArgs(DataLoadState.Updating));
					_tCus = Task.Run(() => { Reload_Customers_Private(); });
				}
				catch (Exception ex)
				{
					Loger.StartLog(ex);
					FirebaseCrash.Report(ex);
				}
			}

			return _tCus;
		}

		public static async Task Reload_CustomersAsync()
		{
			if (!UpdatingCustomers)
			{
				CustomerStateChanged?.Invoke(null, new StateChangedEventArgs(DataLoadState.Updating));
				_tCus = Task.Run(() => { Reload_Customers_Private(); });
			}

			try
			{
				await _tCus;
			}
			catch (Exception e)
			{
				Loger.StartLog(e);
				FirebaseCrash.Report(e);
			}
		}

		/// <summary>
		/// Downloads the customers changed since CustomersLastSync, maps each one to a
		/// ClsCustomerDetail, bulk-saves them and rebuilds the cached summary list. The method is
		/// public, so a direct call runs on the calling thread and skips the _tCus status check.
		/// </summary>
		public static void Reload_Customers_Private()
		{
			var currentLine = 0;
			Stopwatch stopper = new Stopwatch();
			Stopwatch stopperWeb = new Stopwatch();
			stopper.Start();
			try
			{
				currentLine = 1;
				// Fills the cache from the local rows before syncing, so the count compared after
				// the save is the real count from before.
				if (_customers == null || _customers.Count == 0)
				{
					_customers = ClsCustomerSummary.GetAll();
				}

				currentLine = 2;
				Hesab service = new Hesab();
				currentLine = 3;
				service.Timeout = 999999;
				service.EnableDecompression = true;
				currentLine = 4;
				service.CookieContainer = new System.Net.CookieContainer();
				currentLine = 5;
				stopperWeb.Start();
				if (!service.Login2(LoginInfo.UserName, LoginInfo.Password, LoginInfo.ExtentionHesab))
				{
					CustomerStateChanged?.Invoke(null, new StateChangedEventArgs(DataLoadState.NotUpdating));
					return;
				}

				currentLine = 6;
				DateTime serverTime = service.ServerTime();
				currentLine = 7;
				currentLine = 8;
				WebCus[] cusList = service.Customer_ListByModified(Settings.CustomersLastSync);
				stopperWeb.Stop();
				currentLine = 9;
				// A null answer reloads the cache from the local table, moves CustomersLastSync to
				// serverTime, raises NotUpdating and returns without sending the timing event.
				if (cusList == null || !cusList.Any())
				{
					_customers = ClsCustomerSummary.GetAll();
					if (cusList == null)
					{
						Settings.CustomersLastSync = serverTime;
					}

					CustomerStateChanged?.Invoke(null, new StateChangedEventArgs(DataLoadState.NotUpdating));
					if (cusList == null)
					{
						return;
					}
				}


				currentLine = 10;
				currentLine = 11;
				currentLine = 12;
				var cusListLocal = new List<ClsCustomerDetail>(cusList.Length);
				// Progress counters shared through DbStatus. CusTotal is the number of records
				// received, and CusCurrent counts up as each one is mapped: 250 records run
				// CusCurrent from 1 to 250.
				DbStatus.Cls.CusTotal = cusList.Length;
				DbStatus.Cls.CusCurrent = 0;
				foreach (WebCus wcus in cusList)
				{
					currentLine = 13;
					DbStatus.Cls.CusCurrent += 1;
					// IsSpecial marks customers whose name contains '#': a name such as Ali#Shop
					// gives true. The same '#' rule is used below for customer groups, products
					// and product groups.
					ClsCustomerDetail cus = new ClsCustomerDetail(wcus.Id, wcus.Name, wcus.Family, wcus.AccountFirst, wcus.Account, wcus.IdGroup, wcus.Status, wcus.Title,
						wcus.Code)
					{
						Address1 = wcus.Address1,
						Address2 = wcus.Address2,
						CodeMeli = wcus.CodeMeli,
						Company = wcus.Company,
						DefPrice = wcus.DefPrice,
						Description = wcus.Description,
						EghtesadiNo = wcus.EghtesadiNo,
						Etebar = wcus.Etebar,
						Fax = wcus.Fax,
						GUID = wcus.GUID,
						Job = wcus.Job,
						Mob1 = wcus.Mob1,
						Mob2 = wcus.Mob2,
						PicFace = wcus.PicFace,
						PicSign = wcus.PicSign,
						Tel1 = wcus.Tel1,
						Tel2 = wcus.Tel2,
						VisitorId = wcus.VisitorId,
						Zip = wcus.Zip,
						Location = wcus.Location,
						DepID = wcus.DepID,
						IsSpecial = wcus.Name.Contains("#") || wcus.Name.Contains("#")
					};
					currentLine = 14;
					cusListLocal.Add(cus);
					currentLine = 15;
					currentLine = 16;
				}

				bool success = ClsCustomerDetail.BulkSave(cusListLocal);
				currentLine = 17;
				if (success)
				{
					Settings.CustomersLastSync = serverTime;
					currentLine = 18;
					// The count event fires only when the total differs. An edit that keeps the
					// total the same raises nothing, even though the list was rebuilt.
					int count = _customers.Count;
					_customers = ClsCustomerSummary.GetAll();
					if (_customers.Count != count)
					{
						CustomerCountChanged?.Invoke(null, new CountChangedEventArgs(_customers.Count));
					}
				}

				currentLine = 19;
			}
			catch (System.Net.WebException)
			{
			}
			catch (Exception e)
			{
				Loger.StartLog(e, currentLine.ToString());
				FirebaseCrash.Report(e);
			}

			// Reached after a normal finish and after a caught error, so subscribers get
			// NotUpdating in both cases.
			CustomerStateChanged?.Invoke(null, new StateChangedEventArgs(DataLoadState.NotUpdating));
			stopper.Stop();
			var elapsedTime = stopper.Elapsed;
			var elapsedTimeInWeb = stopperWeb.Elapsed;
			var bundle = new Android.OS.Bundle();
			bundle.PutString("method_name", "Customers");
			bundle.PutString("total_time_seconds", elapsedTime.TotalSeconds.ToString("N3"));
			bundle.PutString("service_time_seconds", elapsedTimeInWeb.TotalSeconds.ToString("N3"));
			bundle.PutString("ratio", (elapsedTimeInWeb.TotalSeconds / elapsedTime.TotalSeconds).ToString("N3"));
			bundle.PutString("username", LoginInfo.UserName);
			Main_Activity.SendFirebaseEvent("Webservice_Update_Performance", bundle);
		}

		/// <summary>
		/// Starts a title reload unless one is Running or WaitingToRun. This area builds its task
		/// with new Task and then calls Start, where the others use Task.Run. It raises no state
		/// event and always returns an empty string.
		/// </summary>
		public static string ReloadCustomer_Title()
		{
			if (_tCusTitle.Status is not TaskStatus.Running and not TaskStatus.WaitingToRun)
			{
				_tCusTitle = new Task(() => { ReloadCustomer_Title_Private(); });
				try
				{
					_tCusTitle.Start();
				}
				catch (Exception ex)
				{
					Loger.StartLog(ex);
					FirebaseCrash.Report(ex);
				}
			}

			return "";
		}

		/// <summary>
		/// Downloads the title list without a modification-time filter and saves each row on its
		/// own. No last-sync time or completion event is involved.
		/// </summary>
		private static void ReloadCustomer_Title_Private()
		{
			try
			{
				Hesab service = new Hesab
				{
					CookieContainer = new System.Net.CookieContainer()
				};
				if (!service.Login2(LoginInfo.UserName, LoginInfo.Password, LoginInfo.ExtentionHesab))
				{
					return;
				}

				WebCusTitle[] Tilist = service.CustomerTitle_List(1000, false);
				foreach (WebCusTitle wTi in Tilist)
				{
					ClscusTitle t = new ClscusTitle((int)wTi.Id, wTi.Name, wTi.St);
					t.Save();
				}
			}
			catch (System.Net.WebException)
			{
			}
			catch (Exception e)
			{
				Loger.StartLog(e);
				FirebaseCrash.Report(e);
			}
		}

		/// <summary>
		/// Starts a group reload unless one is queued or running. It always returns an empty
		/// string, so callers cannot await it.
		/// </summary>
		public static string ReloadCustomer_Groups()
		{
			if (!UpdatingCustGrp)
			{
				try
				{
					CustomerGroupStateChanged?.Invoke(null, new StateChangedEventArgs(DataLoadState.Updating));
					_tCusGrp = Task.Run(() => { ReloadCustomer_Groups_Private(); });
				}
				catch (Exception ex)
				{
					Loger.StartLog(ex);
					FirebaseCrash.Report(ex);
				}
			}

			return "";
		}

		public static async Task ReloadCustomer_GroupsAsync()
		{
			if (!UpdatingCustGrp)
			{
				CustomerGroupStateChanged?.Invoke(null, new StateChangedEventArgs(DataLoadState.Updating));
				_tCusGrp = Task.Run(() => { ReloadCustomer_Groups_Private(); });
			}

			try
			{
				await _tCusGrp;
			}
			catch (Exception e)
			{
				Loger.StartLog(e);
				FirebaseCrash.Report(e);
			}
		}

		/// <summary>
		/// Downloads the full customer group list, marks groups whose name contains '#' as special,
		/// and bulk-saves them. Only when the save succeeds is the cached group list reloaded and
		/// CustomerGroupsLastSync set from a new IxriVan proxy's server time, read after the save.
		/// </summary>
		private static void ReloadCustomer_Groups_Private()
		{
			Stopwatch stopper = new Stopwatch();
			Stopwatch stopperWeb = new Stopwatch();
			stopper.Start();
			try
			{
				Hesab service = new Hesab
				{
					CookieContainer = new System.Net.CookieContainer(),
					EnableDecompression = true
				};
				stopperWeb.Start();
				if (!service.Login2(LoginInfo.UserName, LoginInfo.Password, LoginInfo.ExtentionHesab))
				{
					CustomerGroupStateChanged?.Invoke(null, new StateChangedEventArgs(DataLoadState.NotUpdating));
					return;
				}

				WebCusGroup[] GLlist = service.CustomerGroup_List(1000, false);
				stopperWeb.Stop();
				List<ClsCusGroup> l = new List<ClsCusGroup>(GLlist.Length);
				foreach (WebCusGroup wGL in GLlist)
				{
					ClsCusGroup gl = new ClsCusGroup((int)wGL.Id, wGL.Name, wGL.Description, wGL.Status);
					gl.IsSpecial = wGL.Name.Contains("#");
					l.Add(gl);
				}

				if (ClsCusGroup.BulkSave(l))
				{
					_customerGroups = ClsCusGroup.GetAll();
					Settings.CustomerGroupsLastSync = new IxriVan().ServerTime();
				}
			}
			catch (System.Net.WebException)
			{
			}
			catch (Exception ex)
			{
				Loger.StartLog(ex);
				FirebaseCrash.Report(ex);
			}

			CustomerGroupStateChanged?.Invoke(null, new StateChangedEventArgs(DataLoadState.NotUpdating));
			stopper.Stop();
			var elapsedTime = stopper.Elapsed;
			var elapsedTimeInWeb = stopperWeb.Elapsed;
			var bundle = new Android.OS.Bundle();
			bundle.PutString("method_name", "Customer groups");
			bundle.PutString("total_time_seconds", elapsedTime.TotalSeconds.ToString("N3"));
			bundle.PutString("service_time_seconds", elapsedTimeInWeb.TotalSeconds.ToString("N3"));
			bundle.PutString("ratio", (elapsedTimeInWeb.TotalSeconds / elapsedTime.TotalSeconds).ToString("N3"));
			bundle.PutString("username", LoginInfo.UserName);
			Main_Activity.SendFirebaseEvent("Webservice_Update_Performance", bundle);
		}

		/// <summary>
		/// Starts a product reload unless one is queued or running. It always returns an empty
		/// string; use Reload_ProductsAsync to wait for the result.
		/// </summary>
		public static string Reload_Products()
		{
			if (!UpdatingProducts)
			{
				try
				{
					ProductStateChanged?.Invoke(null, new StateChangedEventArgs(DataLoadState.Updating));
					_tPrd = Task.Run(() => { Reload_Products_private(); });
				}
				catch (Exception ex)
				{
					Loger.StartLog(ex);
					FirebaseCrash.Report(ex);
				}
			}

			return "";
		}

		public static async Task Reload_ProductsAsync()
		{
			if (!UpdatingProducts)
			{
				ProductStateChanged?.Invoke(null, new StateChangedEventArgs(DataLoadState.Updating));
				_tPrd = Task.Run(() => { Reload_Products_private(); });
			}

			try
			{
				await _tPrd;
			}
			catch (Exception e)
			{
				Loger.StartLog(e);
				FirebaseCrash.Report(e);
			}
		}

		/// <summary>
		/// Starts a document detail reload unless one is queued or running, and returns an empty
		/// string.
		/// </summary>
		public static string Reload_SanadDetTemp()
		{
			if (!UpdatingSanadDetTemp)
			{
				try
				{
					SanadDetailStateChanged?.Invoke(null, new StateChangedEventArgs(DataLoadState.Updating));
					_tSanadDetTemp = Task.Run(() => { Reload_SanadDetTemp_Private(); });
				}
				catch (Exception ex)
				{
					Loger.StartLog(ex);
					FirebaseCrash.Report(ex);
				}
			}

			return "";
		}

		public static async Task Reload_SanadDetTempAsync()
		{
			if (!UpdatingSanadDetTemp)
			{
				SanadDetailStateChanged?.Invoke(null, new StateChangedEventArgs(DataLoadState.Updating));
				_tSanadDetTemp = Task.Run(() => { Reload_SanadDetTemp_Private(); });
			}

			try
			{
				await _tSanadDetTemp;
			}
			catch (Exception e)
			{
				Loger.StartLog(e);
				FirebaseCrash.Report(e);
			}
		}


		/// <summary>
		/// Runs the stock worker on its own, without a state event. The worker's true or false
		/// result is not used here, and the method always returns an empty string.
		/// </summary>
		public static string Reload_PRDAnbarRelation()
		{
			if (!UpdatingPrdAnbarRelation)
			{
				try
				{
					_tPrdAnbarRelation = Task.Run(() => Reload_PRDAnbarRelation_Private());
				}
				catch (Exception ex)
				{
					Loger.StartLog(ex);
					FirebaseCrash.Report(ex);
				}
			}

			return "";
		}

		/// <summary>
		/// Returns the account tree task, new or already running, so callers can chain on it.
		/// </summary>
		public static Task Reload_HesabTree()
		{
			if (!UpdatingHesabTree)
			{
				try
				{
					HesabTreeStateChanged?.Invoke(null, new StateChangedEventArgs(DataLoadState.Updating));
					_tHTree = Task.Run(() => { Reload_HesabTree_private(); });
				}
				catch (Exception ex)
				{
					Loger.StartLog(ex);
					FirebaseCrash.Report(ex);
				}
			}

			return _tHTree;
		}

		public static async Task ReloadHesabTreeAsync()
		{
			if (!UpdatingHesabTree)
			{
				HesabTreeStateChanged?.Invoke(null, new StateChangedEventArgs(DataLoadState.Updating));
				_tHTree = Task.Run(() => { Reload_HesabTree_private(); });
			}

			try
			{
				await _tHTree;
			}
			catch (Exception e)
			{
				Loger.StartLog(e);
				FirebaseCrash.Report(e);
			}
		}

		/// <summary>
		/// Downloads the document detail rows changed since GardeshLastSync. It replaces the local
		/// temporary rows of every header those rows belong to, then saves the new rows. `current`
		/// marks the step reached for the log.
		/// </summary>
		private static void Reload_SanadDetTemp_Private()
		{
			var stopper = new Stopwatch();
			var stopperInService = new Stopwatch();
			stopper.Start();
			var current = 0;
			try
			{
				current = 1;
				current = 2;
				var service = new Reports
				{
					CookieContainer = new System.Net.CookieContainer(),
					EnableDecompression = true,
					Timeout = 20000
				};
				stopperInService.Start();
				if (!service.Login2(LoginInfo.UserName, LoginInfo.Password, LoginInfo.ExtentionReports))
				{
					SanadDetailStateChanged?.Invoke(null, new StateChangedEventArgs(DataLoadState.NotUpdating));
					return;
				}

				var serverTime = service.ServerTime();

				var details = service.SanadDetail_ListByModified(Settings.GardeshLastSync);
				stopperInService.Stop();

				// For each header type 1, 2, 3, 4, 5 and 10, deletes every local row whose header
				// id appears in the incoming batch. This replaces a header's details fully instead
				// of merging them. Example: incoming type 1 rows with HIds 7, 7 and 9 give hid in
				// (7,9). Rows with any other HType are not deleted.
				Database.ExecuteQuery("delete FROM Web_SanadDetail_Temporary where HType = 1 and hid in (" +
				                      string.Join(",", (from x in details where x.HType == 1 select x.HId).Distinct().ToList()) + ")");
				Database.ExecuteQuery("delete FROM Web_SanadDetail_Temporary where HType = 2 and hid in (" +
				                      string.Join(",", (from x in details where x.HType == 2 select x.HId).Distinct().ToList()) + ")");
				Database.ExecuteQuery("delete FROM Web_SanadDetail_Temporary where HType = 3 and hid in (" +
				                      string.Join(",", (from x in details where x.HType == 3 select x.HId).Distinct().ToList()) + ")");
				Database.ExecuteQuery("delete FROM Web_SanadDetail_Temporary where HType = 4 and hid in (" +
				                      string.Join(",", (from x in details where x.HType == 4 select x.HId).Distinct().ToList()) + ")");
				Database.ExecuteQuery("delete FROM Web_SanadDetail_Temporary where HType = 5 and hid in (" +
				                      string.Join(",", (from x in details where x.HType == 5 select x.HId).Distinct().ToList()) + ")");
				Database.ExecuteQuery("delete FROM Web_SanadDetail_Temporary where HType = 10 and hid in (" +
				                      string.Join(",", (from x in details where x.HType == 10 select x.HId).Distinct().ToList()) + ")");

				List<ClsSanadDetTemp> listSD = new List<ClsSanadDetTemp>();
				foreach (WebSanadDetail d in details)
				{
					// ASType arrives as a number and is cast to SanadType. All other values are
					// passed through unchanged.
					var sdTemp = new ClsSanadDetTemp(d.HType, d.HId, d.Date, d.Description, d.ASID, (SanadType)d.ASType, d.Debit, d.Credit, d.Rem, d.UId,
						d.SanadNO, d.SanadSt, d.KolId, d.MoeinId, d.TafsilId, d.Modified, d.Serial, d.Discount, d.Price, d.QT, d.QT2, d.Id2, d.Bazaryab, d.VId,
						d.DPTID, d.PrdId, d.RDesc, d.TypeId, d.SanadDesc, d.DateMoaser);
					listSD.Add(sdTemp);
				}

				// GardeshLastSync moves only when the save succeeds. After a failed save the same
				// rows are downloaded again next time, and the delete step runs again first.
				if (Database.SaveSanadDetTemps(listSD))
				{
					Settings.GardeshLastSync = serverTime;
				}
			}
			catch (System.Net.WebException)
			{
			}
			catch (Exception e)
			{
				Loger.StartLog(e, current.ToString());
				FirebaseCrash.Report(e);
			}

			SanadDetailStateChanged?.Invoke(null, new StateChangedEventArgs(DataLoadState.NotUpdating));
			stopper.Stop();
			var elapsedTime = stopper.Elapsed;
			var elapsedTimeInWeb = stopperInService.Elapsed;
			var bundle = new Android.OS.Bundle();
			bundle.PutString("method_name", "Sanad detail");
			bundle.PutString("total_time_seconds", elapsedTime.TotalSeconds.ToString("N3"));
			bundle.PutString("service_time_seconds", elapsedTimeInWeb.TotalSeconds.ToString("N3"));
			bundle.PutString("ratio", (elapsedTimeInWeb.TotalSeconds / elapsedTime.TotalSeconds).ToString("N3"));
			bundle.PutString("username", LoginInfo.UserName);
			Main_Activity.SendFirebaseEvent("Webservice_Update_Performance", bundle);
		}


		/// <summary>
		/// Downloads the account tree nodes changed since HesabTreeLastSync and bulk-saves them. It
		/// then runs ClsHesabTree.UpdateCustomers and rebuilds the customer cache.
		/// </summary>
		private static void Reload_HesabTree_private()
		{
			Stopwatch stopper = new Stopwatch();
			Stopwatch stopperInService = new Stopwatch();
			stopper.Start();
			var current = 0;
			try
			{
				current = 1;
				current = 2;
				Hesab service = new Hesab();
				current = 3;
				service.CookieContainer = new System.Net.CookieContainer();
				service.Timeout = 9999999;
				service.AllowAutoRedirect = true;
				service.EnableDecompression = true;
				current = 4;
				stopperInService.Start();
				if (!service.Login2(LoginInfo.UserName, LoginInfo.Password, LoginInfo.ExtentionHesab))
				{
					HesabTreeStateChanged?.Invoke(null, new StateChangedEventArgs(DataLoadState.NotUpdating));
					return;
				}

				current = 5;
				// Server time comes from a separate IxriVan proxy, not from the logged-in Hesab
				// proxy.
				DateTime serverTime = new IxriVan().ServerTime();
				current = 6;
				current = 7;
				var lastSync = Settings.HesabTreeLastSync;
				stopperInService.Stop();
				current = 8;
				WebHesabtree[] list = service.HesabTree_List(30000, lastSync);
				current = 9;
				var hesabList = new List<ClsHesabTree>(list.Length);
				foreach (WebHesabtree w in list)
				{
					current = 10;
					ClsHesabTree h = new ClsHesabTree(w.ID, (HesabTypes)w.HesabType, w.HesabId, w.Level, w.Parent, w.Code, w.FullCode, w.IsUpdated, w.KolId,
						w.MoeinId, w.TafsilId, w.Name, w.ParentName, w.St, w.KolName, w.MoeinName, w.Mahieat, w.MahiatName, w.CodeKol, w.CodeMoein, w.Account, false)
					{
						TafsilLevel = w.Tafsillevel
					};
					hesabList.Add(h);
					current = 11;
					current = 12;
				}

				if (ClsHesabTree.BulkSave(hesabList))
				{
					Settings.HesabTreeLastSync = serverTime;
					current = 13;
				}

				// Runs whether or not the bulk save succeeded, so the customer rows are updated
				// from whatever tree is stored locally.
				ClsHesabTree.UpdateCustomers();
				var prevCount = _customers.Count;
				_customers = ClsCustomerSummary.GetAll();
				// The customer count event fires only if the rebuilt list differs in size from the
				// cache before it.
				if (prevCount != _customers.Count)
				{
					CustomerCountChanged?.Invoke(null, new CountChangedEventArgs(_customers.Count));
				}

				current = 14;
			}
			catch (System.Net.WebException)
			{
			}
			catch (Exception e)
			{
				Loger.StartLog(e, current.ToString());
				FirebaseCrash.Report(e);
			}

			HesabTreeStateChanged?.Invoke(null, new StateChangedEventArgs(DataLoadState.NotUpdating));
			stopper.Stop();
			var elapsedTime = stopper.Elapsed;
			var elapsedTimeInWeb = stopperInService.Elapsed;
			var bundle = new Android.OS.Bundle();
			bundle.PutString("method_name", "Hesab tree");
			bundle.PutString("total_time_seconds", elapsedTime.TotalSeconds.ToString("N3"));
			bundle.PutString("service_time_seconds", elapsedTimeInWeb.TotalSeconds.ToString("N3"));
			bundle.PutString("ratio", (elapsedTimeInWeb.TotalSeconds / elapsedTime.TotalSeconds).ToString("N3"));
			bundle.PutString("username", LoginInfo.UserName);
			Main_Activity.SendFirebaseEvent("Webservice_Update_Performance", bundle);
		}


		/// <summary>
		/// Returns true when there was nothing to sync or the save succeeded. It returns false on
		/// failed login or on any exception. There is no separate WebException catch here, so
		/// network failures are logged, reported and turned into false. Reload_Products_private
		/// calls it directly, and Reload_PRDAnbarRelation calls it through _tPrdAnbarRelation.
		/// </summary>
		private static bool Reload_PRDAnbarRelation_Private()
		{
			Stopwatch stopper = new Stopwatch();
			Stopwatch stopperInService = new Stopwatch();
			stopper.Start();
			bool success;
			var current = 0;
			try
			{
				current = 1;
				current = 2;
				Products service = new Products();
				current = 3;
				service.CookieContainer = new System.Net.CookieContainer();
				service.EnableDecompression = true;
				service.Timeout = 60000;
				current = 4;
				stopperInService.Start();
				if (!service.Login2(LoginInfo.UserName, LoginInfo.Password, LoginInfo.ExtentionProducts))
				{
					return false;
				}

				current = 5;
				DateTime serverTime = new IxriVan().ServerTime();
				current = 6;
				current = 7;
				var lastUpdate = Settings.ProductsAnbarLastSync;
				current = 8;
				WebPrdAnbarRelation[] list = service.PrdAnbarRelation_ListByModified(lastUpdate);
				stopperInService.Stop();
				current = 9;
				if (list == null || list.Length == 0)
				{
					// Products saved again since lose their stored amount, so it is set again from
					// the local stock rows.
					ClsPrdAnbarRelation.Update_Products_Amount();
					return true;
				}

				current = 10;
				var itemsList = new List<ClsPrdAnbarRelation>(list.Length);
				foreach (WebPrdAnbarRelation p in list)
				{
					// Null entries in the server answer are skipped, so itemsList can be shorter
					// than list.
					if (p != null)
					{
						current = 11;
						itemsList.Add(new ClsPrdAnbarRelation(p.IdAnbar, p.IdProduct, p.AmountFirst, p.Amount, p.Status, p.Price, p.Min, p.Modified));
						current = 12;
					}
				}

				// On success, the stock amounts are copied onto the products, the sync time moves
				// forward, and the product cache is reloaded, which may raise ProductCountChanged.
				success = ClsPrdAnbarRelation.BulkSave(itemsList);
				if (success)
				{
					current = 14;
					ClsPrdAnbarRelation.Update_Products_Amount();
					current = 15;
					Settings.ProductsAnbarLastSync = serverTime;
					current = 16;
					current = 17;
					RefreshProducts();
				}

				current = 18;
			}
			catch (Exception e)
			{
				Loger.StartLog(e, "Line:" + current);
				FirebaseCrash.Report(e);
				success = false;
			}

			stopper.Stop();
			var elapsedTime = stopper.Elapsed;
			var elapsedTimeInWeb = stopperInService.Elapsed;
			var bundle = new Android.OS.Bundle();
			bundle.PutString("method_name", "Inventory");
			bundle.PutString("total_time_seconds", elapsedTime.TotalSeconds.ToString("N3"));
			bundle.PutString("service_time_seconds", elapsedTimeInWeb.TotalSeconds.ToString("N3"));
			bundle.PutString("ratio", (elapsedTimeInWeb.TotalSeconds / elapsedTime.TotalSeconds).ToString("N3"));
			bundle.PutString("username", LoginInfo.UserName);
			Main_Activity.SendFirebaseEvent("Webservice_Update_Performance", bundle);
			return success;
		}


		/// <summary>
		/// Downloads the products changed since ProductsLastSync, bulk-saves them and then syncs
		/// stock. ProductsLastSync moves forward only when both steps succeed. Example: the save
		/// succeeds but the stock login fails; ProductsLastSync keeps its old value and the same
		/// products are fetched again next run.
		/// </summary>
		private static void Reload_Products_private()
		{
			Stopwatch stopper = new Stopwatch();
			Stopwatch stopperInService = new Stopwatch();
			stopper.Start();
			var current = 0;
			try
			{
				current = 1;
				// Loads the cache first, so the RefreshProducts call after the save compares
				// against the real earlier count. Loading into an empty cache can itself raise
				// ProductCountChanged.
				if (_products.Count == 0)
				{
					RefreshProducts();
				}

				current = 2;
				Products service = new Products();
				current = 3;
				service.Timeout = 600000;
				service.EnableDecompression = true;
				current = 4;
				service.CookieContainer = new System.Net.CookieContainer();
				current = 5;
				stopperInService.Start();
				if (!service.Login2(LoginInfo.UserName, LoginInfo.Password, LoginInfo.ExtentionProducts))
				{
					ProductStateChanged?.Invoke(null, new StateChangedEventArgs(DataLoadState.NotUpdating));
					return;
				}

				current = 6;
				DateTime serverTime = service.ServerTime();
				current = 7;
				current = 8;
				DateTime lastSync = Settings.ProductsLastSync;
				current = 9;
				webProducts[] prdlist = service.Product_ListByModified(lastSync);
				stopperInService.Stop();
				current = 10;
				// A null answer ends the run with no save, no sync-time change and no timing
				// event.
				if (prdlist == null)
				{
					ProductStateChanged?.Invoke(null, new StateChangedEventArgs(DataLoadState.NotUpdating));
					return;
				}

				current = 13;
				List<ClsProducts> l = new List<ClsProducts>(prdlist.Length);
				// Progress counters shared through DbStatus, as with customers: PrdTotal is the
				// number of records received and PrdCurrent counts them as they are mapped.
				DbStatus.Cls.PrdTotal = prdlist.Length;
				DbStatus.Cls.PrdCurrent = 0;
				foreach (webProducts P in prdlist)
				{
					current = 14;
					DbStatus.Cls.PrdCurrent += 1;
					ClsProducts p = new ClsProducts(P.Id, P.IdProduct, P.Vahed, P.name, P.Description, P.IdGroup, P.Status, P.Buy1, P.Buy2, P.Buy3, P.Sell1,
						P.Sell2, P.Sell3, P.Sell4, P.Sell5, P.Sell6, P.Sell7, P.Sell8, P.Pic, P.modified, P.H, P.W, P.Weight, P.T1, P.T2, P.T3, P.T4, P.T5, P.T6,
						P.T7, P.T8, P.Mojodi, P.BazaryabPercent, P.DiscountPercent, P.VahedName, P.GroupName, P.Amount);
					p.V2Id = P.V2ID;
					p.V2Name = P.V2Name;
					p.V2Qt = P.V2QT;
					p.IsSpecial = p.Name.Contains("#");
					l.Add(p);
				}

				// && short-circuits, so stock is synced only if the product save succeeded.
				bool success = ClsProducts.BulkSave(l) && Reload_PRDAnbarRelation_Private();
				current = 18;
				if (success)
				{
					Settings.ProductsLastSync = serverTime;
					current = 19;
					current = 20;
					RefreshProducts();
				}

				current = 21;
			}
			catch (System.Net.WebException)
			{
			}
			catch (Exception e)
			{
				Loger.StartLog(e, $"Line{current}");
				FirebaseCrash.Report(e);
			}

			ProductStateChanged?.Invoke(null, new StateChangedEventArgs(DataLoadState.NotUpdating));
			stopper.Stop();
			var elapsedTime = stopper.Elapsed;
			var elapsedTimeInWeb = stopperInService.Elapsed;
			var bundle = new Android.OS.Bundle();
			bundle.PutString("method_name", "Products");
			bundle.PutString("total_time_seconds", elapsedTime.TotalSeconds.ToString("N3"));
			bundle.PutString("service_time_seconds", elapsedTimeInWeb.TotalSeconds.ToString("N3"));
			bundle.PutString("ratio", (elapsedTimeInWeb.TotalSeconds / elapsedTime.TotalSeconds).ToString("N3"));
			bundle.PutString("username", LoginInfo.UserName);
			Main_Activity.SendFirebaseEvent("Webservice_Update_Performance", bundle);
		}

		/// <summary>
		/// Starts a group reload unless one is queued or running. RefreshProductGroups also calls
		/// this when the local table is empty.
		/// </summary>
		public static string Reload_Product_Groups()
		{
			if (!UpdatingProductGroups)
			{
				try
				{
					ProductGroupStateChanged?.Invoke(null, new StateChangedEventArgs(DataLoadState.Updating));
					_tPrdgrp = Task.Run(() => { Reload_Product_Groups_Private(); });
				}
				catch (Exception ex)
				{
					Loger.StartLog(ex);
					FirebaseCrash.Report(ex);
				}
			}

			return "";
		}

		public static async Task Reload_product_GroupsAsync()
		{
			if (!UpdatingProductGroups)
			{
				ProductGroupStateChanged?.Invoke(null, new StateChangedEventArgs(DataLoadState.Updating));
				_tPrdgrp = Task.Run(() => { Reload_Product_Groups_Private(); });
			}

			try
			{
				await _tPrdgrp;
			}
			catch (Exception e)
			{
				Loger.StartLog(e);
				FirebaseCrash.Report(e);
			}
		}

		/// <summary>
		/// Reads the groups from the local table first. If any exist it stops there, so the server
		/// list is downloaded only when the local table is empty. RefreshProductGroups calls
		/// Reload_Product_Groups when it finds no groups. When this method runs as _tPrdgrp, that
		/// call finds the task running and starts nothing.
		/// </summary>
		public static void Reload_Product_Groups_Private()
		{
			Stopwatch stopper = new Stopwatch();
			Stopwatch stopperWeb = new Stopwatch();
			stopper.Start();
			try
			{
				RefreshProductGroups();
				if (_productGroup.Count > 0)
				{
					ProductGroupStateChanged?.Invoke(null, new StateChangedEventArgs(DataLoadState.NotUpdating));
					return;
				}

				Products service = new Products
				{
					CookieContainer = new System.Net.CookieContainer(),
					EnableDecompression = true
				};
				stopperWeb.Start();
				if (!service.Login2(LoginInfo.UserName, LoginInfo.Password, LoginInfo.ExtentionProducts))
				{
					ProductGroupStateChanged?.Invoke(null, new StateChangedEventArgs(DataLoadState.NotUpdating));
					return;
				}

				WebPrdGroup[] prdGrlist = service.ProductGroup_List(1000, 0, false);
				stopperWeb.Stop();
				List<ClsPrdGroup> l = new List<ClsPrdGroup>(prdGrlist.Length);
				foreach (WebPrdGroup wPrdGr in prdGrlist)
				{
					ClsPrdGroup prdGr = new ClsPrdGroup((int)wPrdGr.Id, wPrdGr.Name, wPrdGr.Description, wPrdGr.statuse, (int)wPrdGr.ParentId, wPrdGr.Code,
						wPrdGr.FullCode, wPrdGr.Pic);
					prdGr.IsSpecial = wPrdGr.Name.Contains("#");
					l.Add(prdGr);
				}

				if (ClsPrdGroup.BulkSave(l))
				{
					RefreshProductGroups();
					// ProductGroupsLastSync is read from a new IxriVan proxy after the save, only
					// when BulkSave reports success.
					Settings.ProductGroupsLastSync = new IxriVan().ServerTime();
				}
			}
			catch (System.Net.WebException)
			{
			}
			catch (Exception ex)
			{
				Loger.StartLog(ex);
				FirebaseCrash.Report(ex);
			}

			ProductGroupStateChanged?.Invoke(null, new StateChangedEventArgs(DataLoadState.NotUpdating));
			stopper.Stop();
			var elapsedTime = stopper.Elapsed;
			var elapsedTimeInWeb = stopperWeb.Elapsed;
			var bundle = new Android.OS.Bundle();
			bundle.PutString("method_name", "Product groups");
			bundle.PutString("total_time_seconds", elapsedTime.TotalSeconds.ToString("N3"));
			bundle.PutString("service_time_seconds", elapsedTimeInWeb.TotalSeconds.ToString("N3"));
			bundle.PutString("ratio", (elapsedTimeInWeb.TotalSeconds / elapsedTime.TotalSeconds).ToString("N3"));
			bundle.PutString("username", LoginInfo.UserName);
			Main_Activity.SendFirebaseEvent("Webservice_Update_Performance", bundle);
		}

		/// <summary>
		/// Starts a new unit reload unless one is running or waiting.
		/// </summary>
		public static string Reload_Product_Vahed()
		{
			if (_tPrdVahed.Status is not TaskStatus.Running and not TaskStatus.WaitingToRun)
			{
				try
				{
					// The method-group overload of Task.Run takes the void worker directly, with
					// no lambda.
					_tPrdVahed = Task.Run(Reload_Product_Vahed_Private);
				}
				catch (Exception ex)
				{
					Loger.StartLog(ex);
					FirebaseCrash.Report(ex);
					// Puts back an unstarted task, so the status check reads false on the next
					// call.
					_tPrdVahed = new Task(Reload_Product_Vahed_Private);
				}
			}

			return "";
		}

		/// <summary>
		/// Downloads the unit list and saves each row on its own. No state event or last-sync time
		/// is involved.
		/// </summary>
		private static void Reload_Product_Vahed_Private()
		{
			Stopwatch stopper = new Stopwatch();
			Stopwatch stopperWeb = new Stopwatch();
			stopper.Start();
			try
			{
				Products service = new Products
				{
					CookieContainer = new System.Net.CookieContainer()
				};
				stopperWeb.Start();
				if (!service.Login2(LoginInfo.UserName, LoginInfo.Password, LoginInfo.ExtentionProducts))
				{
					return;
				}

				WebPrdVahed[] Prdvahedlist = service.ProductVahed_List(1000, false);
				stopperWeb.Stop();
				foreach (WebPrdVahed wPrdVahed in Prdvahedlist)
				{
					ClsprdVahed t = new ClsprdVahed((int)wPrdVahed.Id, wPrdVahed.name, wPrdVahed.Description, wPrdVahed.Status);
					t.Save();
				}
			}
			catch (Exception ex)
			{
				Loger.StartLog(ex);
				FirebaseCrash.Report(ex);
				stopper.Stop();
				var elapsedTime = stopper.Elapsed;
				var elapsedTimeInWeb = stopperWeb.Elapsed;
				var bundle = new Android.OS.Bundle();
				bundle.PutString("method_name", "Product vahed");
				bundle.PutString("total_time_seconds", elapsedTime.TotalSeconds.ToString("N3"));
				bundle.PutString("service_time_seconds", elapsedTimeInWeb.TotalSeconds.ToString("N3"));
				bundle.PutString("ratio", (elapsedTimeInWeb.TotalSeconds / elapsedTime.TotalSeconds).ToString("N3"));
				bundle.PutString("username", LoginInfo.UserName);
				Main_Activity.SendFirebaseEvent("Webservice_Update_Performance", bundle);
			}
		}

		/// <summary>
		/// Starts a depot reload unless one is queued or running, and always returns an empty
		/// string.
		/// </summary>
		public static string Reload_Depot()
		{
			if (!UpdatingDepots)
			{
				try
				{
					DepotStateChanged?.Invoke(null, new StateChangedEventArgs(DataLoadState.Updating));
					_tDepot = Task.Run(() => { Reload_Depot_Private(); });
				}
				catch (Exception ex)
				{
					Loger.StartLog(ex);
					FirebaseCrash.Report(ex);
				}
			}

			return "";
		}

		public static async Task Reload_DepotsAsync()
		{
			if (!UpdatingDepots)
			{
				DepotStateChanged?.Invoke(null, new StateChangedEventArgs(DataLoadState.Updating));
				_tDepot = Task.Run(() => { Reload_Depot_Private(); });
			}

			try
			{
				await _tDepot;
			}
			catch (Exception e)
			{
				Loger.StartLog(e);
				FirebaseCrash.Report(e);
			}
		}

		/// <summary>
		/// Downloads the user list and saves each user on its own. After all saves, UsersLastSync
		/// is set from a new IxriVan proxy's server time.
		/// </summary>
		private static void Reload_User_Private()
		{
			Stopwatch stopper = new Stopwatch();
			Stopwatch stopperWeb = new Stopwatch();
			stopper.Start();
			try
			{
				IxriVan service = new IxriVan
				{
					CookieContainer = new System.Net.CookieContainer(),
					EnableDecompression = true
				};
				stopperWeb.Start();
				if (!service.Login2(LoginInfo.UserName, LoginInfo.Password, LoginInfo.ExtentionIxriVan))
				{
					UserStateChanged?.Invoke(null, new StateChangedEventArgs(DataLoadState.NotUpdating));
					return;
				}

				Web_UserACC[] userList = service.UserAcc_List(10000, false);
				stopperWeb.Stop();
				foreach (Web_UserACC wUser in userList)
				{
					ClsUser user = new ClsUser((int)wUser.Id, wUser.Name, wUser.Pass, wUser.Description, wUser.Statuse, (int)wUser.DepotId, wUser.Code, wUser.BankId1,
						wUser.BankId2, wUser.BankId3, wUser.BankId4, wUser.SandoghId);
					user.Save();
				}

				Settings.UsersLastSync = new IxriVan().ServerTime();
			}
			catch (System.Net.WebException)
			{
			}
			catch (Exception ex)
			{
				Loger.StartLog(ex);
				FirebaseCrash.Report(ex);
			}

			UserStateChanged?.Invoke(null, new StateChangedEventArgs(DataLoadState.NotUpdating));
			stopper.Stop();
			var elapsedTime = stopper.Elapsed;
			var elapsedTimeInWeb = stopperWeb.Elapsed;
			var bundle = new Android.OS.Bundle();
			bundle.PutString("method_name", "User");
			bundle.PutString("total_time_seconds", elapsedTime.TotalSeconds.ToString("N3"));
			bundle.PutString("service_time_seconds", elapsedTimeInWeb.TotalSeconds.ToString("N3"));
			bundle.PutString("ratio", (elapsedTimeInWeb.TotalSeconds / elapsedTime.TotalSeconds).ToString("N3"));
			bundle.PutString("username", LoginInfo.UserName);
			Main_Activity.SendFirebaseEvent("Webservice_Update_Performance", bundle);
		}

		/// <summary>
		/// Starts the GPS upload loop unless it is already queued or running. The loop can run for
		/// many 30-second rounds, and repeated calls during that time do nothing.
		/// </summary>
		public static void SendGps2Server()
		{
			if (_tGps2Server.Status != TaskStatus.WaitingToRun &&
			    _tGps2Server.Status != TaskStatus.Running)
			{
				try
				{
					_tGps2Server = Task.Run(() => { SendGPS2Server_Private(); });
				}
				catch (Exception ex)
				{
					Loger.StartLog(ex);
					FirebaseCrash.Report(ex);
				}
			}
		}

		/// <summary>
		/// Starts a device clock sync unless one is queued or running. The worker acts only when
		/// the permission check inside it passes.
		/// </summary>
		public static void SyncAndroidTime()
		{
			if (_tSyncAndroidTime.Status != TaskStatus.Running &&
			    _tSyncAndroidTime.Status != TaskStatus.WaitingToRun)
			{
				try
				{
					_tSyncAndroidTime = Task.Run(() => { SyncAndroidTime_Private(); });
				}
				catch (Exception ex)
				{
					Loger.StartLog(ex);
					FirebaseCrash.Report(ex);
				}
			}
		}

		/// <summary>
		/// Starts an error-log upload unless one is queued or running.
		/// </summary>
		public static void SendErrors2Server()
		{
			if (_tSendErrors2Server.Status != TaskStatus.WaitingToRun &&
			    _tSendErrors2Server.Status != TaskStatus.Running)
			{
				try
				{
					_tSendErrors2Server = Task.Run(() => { SendErrors2Server_Private(); });
				}
				catch (Exception ex)
				{
					Loger.StartLog(ex);
					FirebaseCrash.Report(ex);
				}
			}
		}

		/// <summary>
		/// Uploads every local error record in one ErrorLog_Save call. The local records are
		/// deleted only when the server accepts the batch, so after a failure they stay for the
		/// next attempt.
		/// </summary>
		private static void SendErrors2Server_Private()
		{
			try
			{
				var errs = ErrorLog.GetAll(); //get all Error_Log records
				if (errs == null || errs.Count <= 0)
				{
					return;
				}

				IXRIVAN.galtemex.ErrorLog.ErrorLoger service = new IXRIVAN.galtemex.ErrorLog.ErrorLoger
				{
					CookieContainer = new System.Net.CookieContainer(),
					Timeout = 999999,
					AllowAutoRedirect = true
				};
				if (!service.Login2(LoginInfo.UserName, LoginInfo.Password, LoginInfo.ExtentionLog))
				{
					return; //return when login failed
				}

				List<IXRIVAN.galtemex.ErrorLog.WebErrorLog> errsList = new List<IXRIVAN.galtemex.ErrorLog.WebErrorLog>();
				foreach (ErrorLog e in errs)
				{
					// With no LoginInfo.Info, the method returns before sending anything, and all
					// records stay in place.
					if (LoginInfo.Info == null)
					{
						return;
					}

					IXRIVAN.galtemex.ErrorLog.WebErrorLog SErr = new IXRIVAN.galtemex.ErrorLog.WebErrorLog
					{
						AndroidIme = LoginInfo.Ime,
						CpuSerial = LoginInfo.CpuSerial,
						Date = e.Date,
						DateSh = new PersianCalendar(e.Date).DateSH,
						DepID = LoginInfo.Info.DepartID,
						Description = e.Description,
						ExceptionError = e.Except,
						FuncName = e.FuncName,
						GUID = e.Guid,
						HardSerial = e.HddSerial,
						LKSerial = e.LkSerial,
						StackTrace = e.StackTrace,
						UserAccId = e.UserId,
						UserId = e.UserId,
						Ip = "",
						Time = e.Time,
						ClassName = e.ClassName,
						DepPass = e.DepUPass,
						DepUser = e.DepUUserName,
						Source = IXRIVAN.galtemex.ErrorLog.ENSource.Android_HesabYar,
						Version = Application.AppVersion.ToString()
					};
					errsList.Add(SErr);
				}

				if (service.ErrorLog_Save(errsList.ToArray()))
				{
					foreach (ErrorLog e in errs)
					{
						e.Delete();
					}
				}
			}
			catch (System.Net.WebException)
			{
			}
			catch (Exception e)
			{
				Loger.StartLog(e);
				FirebaseCrash.Report(e);
			}
		}

		/// <summary>
		/// Acts only when the app holds android.permission.SET_TIME, which Android grants to
		/// privileged apps. It then reads the server time and sets the device clock to it.
		/// </summary>
		private static void SyncAndroidTime_Private()
		{
			try
			{
				string android_sync_android_time_permission = "android.permission.SET_TIME";
				if (Main_Activity.MainContext.CheckCallingOrSelfPermission(android_sync_android_time_permission) == Android.Content.PM.Permission.Granted)
				{
					IxriVan service = new IxriVan
					{
						CookieContainer = new System.Net.CookieContainer(),
						Timeout = 9999999
					};
					DateTime serverTime = service.ServerTime();
					var cal = Java.Util.Calendar.GetInstance(Java.Util.TimeZone.GetTimeZone("Tehran"));
					cal.Set(serverTime.Year, serverTime.Month, serverTime.Day, serverTime.Hour, serverTime.Minute, serverTime.Second);
					var am = (Android.App.AlarmManager)Main_Activity.MainContext.GetSystemService(Android.Content.Context.AlarmService);
					var intent = new Android.Content.Intent(Main_Activity.MainContext, typeof(Main_Activity));
					var pendingIntent = Android.App.PendingIntent.GetBroadcast(Main_Activity.MainContext, 0, intent, 0);
					am.Set(Android.App.AlarmType.ElapsedRealtime, 10000, pendingIntent);
					// DateTimeOffset built from a DateTime of Unspecified or Local kind uses the
					// device's local offset, and one of Utc kind uses zero. The kind of serverTime
					// therefore decides the Unix milliseconds written.
					Android.OS.SystemClock.SetCurrentTimeMillis(new DateTimeOffset(serverTime).ToUnixTimeMilliseconds());
				}
			}
			catch (System.Net.WebException)
			{
			}
			catch (Exception e)
			{
				Loger.StartLog(e);
				FirebaseCrash.Report(e);
			}
		}

		/// <summary>
		/// Asks the server for the delivery state of every local factor not yet marked delivered,
		/// sending their ServerIds. For each factor the server returns, it copies ServerPC_ID into
		/// DeliveryId on the matching local factor and saves it. `line` marks the step reached for
		/// the log.
		/// </summary>
		private static void GetPishFactor_Delivery_Private()
		{
			var line = 0;
			try
			{
				line = 1;
				List<ClsPishFactor> notDels = ClsPishFactor.GetAll_NotDelivered();
				line = 2;
				if (notDels == null)
				{
					return;
				}

				line = 3;
				if (notDels.Count <= 0)
				{
					return;
				}

				line = 4;
				List<int> ids = new List<int>();
				line = 5;
				foreach (ClsPishFactor dls in notDels)
				{
					line = 6;
					ids.Add(dls.ServerId);
					line = 7;
				}

				line = 8;
				Factor service = new Factor();
				line = 9;
				service.CookieContainer = new System.Net.CookieContainer();
				service.EnableDecompression = true;
				line = 10;
				service.Login2(LoginInfo.UserName, LoginInfo.Password, LoginInfo.ExtentionFactor);
				line = 11;
				List<WebPishfactor> list = service.Factor_CheckDeliveryStatus(ids.ToArray()).ToList();
				line = 12;
				foreach (WebPishfactor web in list)
				{
					line = 13;
					// Only the first local factor with that ServerId is updated.
					ClsPishFactor l = notDels.Where(e => e.ServerId == web.Id).FirstOrDefault();
					line = 14;
					if (l != null)
					{
						line = 15;
						l.DeliveryId = web.ServerPC_ID;
						line = 16;
						l.Save();
						line = 17;
					}
				}

				line = 18;
			}
			catch (System.Net.WebException)
			{
			}
			catch (Exception e)
			{
				Loger.StartLog(e, "Line:" + line);
				FirebaseCrash.Report(e);
			}
		}

		/// <summary>
		/// Starts a delivery-status check unless one is queued or running. Both
		/// SendPishFactor2Server and each round of the factor upload loop call this.
		/// </summary>
		public static void GetPishFactor_Delivery()
		{
			if (_tGetPishFactorDelivery.Status != TaskStatus.WaitingToRun &&
			    _tGetPishFactorDelivery.Status != TaskStatus.Running)
			{
				try
				{
					_tGetPishFactorDelivery = Task.Run(() => { GetPishFactor_Delivery_Private(); });
				}
				catch (Exception ex)
				{
					Loger.StartLog(ex);
					FirebaseCrash.Report(ex);
				}
			}
		}

		/// <summary>
		/// The delivery check and the upload run as separate tasks, so their order relative to each
		/// other is not fixed.
		/// </summary>
		public static void SendPishFactor2Server()
		{
			GetPishFactor_Delivery(); //get delivery for sent factors to server
			if (_tPishFactor2Server.Status != TaskStatus.WaitingToRun &&
			    _tPishFactor2Server.Status != TaskStatus.Running)
			{
				try
				{
					_tPishFactor2Server = Task.Run(() => { SendPishFactor2Server_Private(); });
				}
				catch (Exception ex)
				{
					Loger.StartLog(ex);
					FirebaseCrash.Report(ex);
				}
			}
		}

		/// <summary>
		/// Starts the script upload loop unless it is queued or running. ChangeProductPicture calls
		/// this right after saving a script.
		/// </summary>
		public static void SendScripts2Server()
		{
			if (_tScript.Status != TaskStatus.WaitingToRun &&
			    _tScript.Status != TaskStatus.Running)
			{
				try
				{
					_tScript = Task.Run(() => { _SendScripts2Server(); });
				}
				catch (Exception ex)
				{
					Loger.StartLog(ex);
					FirebaseCrash.Report(ex);
				}
			}
		}

		/// <summary>
		/// Starts a reception upload unless one is queued or running.
		/// </summary>
		public static void SendReception2Server()
		{
			if (_tReception2Server.Status != TaskStatus.WaitingToRun &&
			    _tReception2Server.Status != TaskStatus.Running)
			{
				try
				{
					_tReception2Server = Task.Run(() => { SendReception2Server_Private(); });
				}
				catch (Exception ex)
				{
					Loger.StartLog(ex);
					FirebaseCrash.Report(ex);
				}
			}
		}

		/// <summary>
		/// Refreshes the delivery states first, on this same thread, then tries to send each
		/// reception not yet sent. It makes a single pass, unlike the factor and GPS loops.
		/// </summary>
		private static void SendReception2Server_Private()
		{
			var line = 0;
			try
			{
				line = 1;
				GetReception_Delivery_Private();
				line = 2;
				List<ClsReception> items = ClsReception.GetAll_NotSent2Server();
				line = 3;
				if (items == null)
				{
					return;
				}

				line = 4;
				if (items.Count == 0)
				{
					return;
				}

				line = 5;
				foreach (ClsReception item in items)
				{
					line = 6;
					if (!item.Send2Server())
					{
						line = 7;
						item.ServerId = item.ServerId - 1;
						line = 8;
						item.Save();
						line = 9;
					}
				}

				line = 10;
			}
			catch (System.Net.WebException)
			{
			}
			catch (Exception e)
			{
				Loger.StartLog(e, "Line:" + line);
				FirebaseCrash.Report(e);
			}
		}

		/// <summary>
		/// Same pattern as the factor delivery check, using the Reception service and matching the
		/// returned Id against the local ServerId.
		/// </summary>
		private static void GetReception_Delivery_Private()
		{
			try
			{
				List<ClsReception> notDels = ClsReception.GetAll_NotDelivered();
				if (notDels == null)
				{
					return;
				}

				if (notDels.Count == 0)
				{
					return;
				}

				List<int> ids = new List<int>();
				foreach (ClsReception dls in notDels)
				{
					ids.Add(dls.ServerId);
				}

				Reception service = new Reception
				{
					CookieContainer = new System.Net.CookieContainer(),
					EnableDecompression = true
				};
				service.Login2(LoginInfo.UserName, LoginInfo.Password, LoginInfo.ExtentionReception);
				foreach (WebReception web in service.Reception_CheckDeliveryStatus(ids.ToArray()).ToList())
				{
					ClsReception l = notDels.Where(e => e.ServerId == web.Id).FirstOrDefault();
					if (l != null)
					{
						l.DeliveryId = web.ServerPC_ID;
						l.Save();
					}
				}
			}
			catch (System.Net.WebException)
			{
			}
			catch (Exception e)
			{
				Loger.StartLog(e);
				FirebaseCrash.Report(e);
			}
		}

		/// <summary>
		/// Starts a payment upload unless one is queued or running.
		/// </summary>
		public static void SendPayment2Server()
		{
			if (_tPayment2Server.Status != TaskStatus.WaitingToRun &&
			    _tPayment2Server.Status != TaskStatus.Running)
			{
				try
				{
					_tPayment2Server = Task.Run(() => { SendPayment2Server_Private(); });
				}
				catch (Exception ex)
				{
					Loger.StartLog(ex);
					FirebaseCrash.Report(ex);
				}
			}
		}

		/// <summary>
		/// Same single pass as the reception upload. It refreshes the payment delivery states, then
		/// tries to send each payment not yet sent.
		/// </summary>
		private static void SendPayment2Server_Private()
		{
			var line = 0;
			try
			{
				line = 1;
				GetPaymentDelivery_Private();
				line = 2;
				List<ClsPayment> items = ClsPayment.GetAll_NotSent2Server();
				line = 3;
				if (items == null)
				{
					return;
				}

				line = 4;
				if (items.Count == 0)
				{
					return;
				}

				line = 5;
				foreach (ClsPayment item in items)
				{
					line = 6;
					if (!item.Send2Server())
					{
						line = 7;
						item.ServerId = item.ServerId - 1;
						line = 8;
						item.Save();
						line = 9;
					}
				}

				line = 10;
			}
			catch (System.Net.WebException)
			{
			}
			catch (Exception e)
			{
				Loger.StartLog(e, "Line:" + line);
				FirebaseCrash.Report(e);
			}
		}

		/// <summary>
		/// Same delivery check for payments, through the Pardakht service. The returned ID is
		/// matched against ServerId, and ServerPC_Id is stored as DeliveryId.
		/// </summary>
		private static void GetPaymentDelivery_Private()
		{
			try
			{
				List<ClsPayment> notDels = ClsPayment.GetAll_NotDelivered();
				if (notDels == null)
				{
					return;
				}

				if (notDels.Count == 0)
				{
					return;
				}

				List<int> ids = new List<int>();
				foreach (ClsPayment dls in notDels)
				{
					ids.Add(dls.ServerId);
				}

				Pardakht service = new Pardakht
				{
					CookieContainer = new System.Net.CookieContainer(),
					EnableDecompression = true
				};
				service.Login2(LoginInfo.UserName, LoginInfo.Password, LoginInfo.ExtentionPayment);
				foreach (WebPardakht web in service.Pardakht_CheckDeliveryStatuse(ids.ToArray()).ToList())
				{
					ClsPayment l = notDels.Where(e => e.ServerId == web.ID).FirstOrDefault();
					if (l != null)
					{
						l.DeliveryId = web.ServerPC_Id;
						l.Save();
					}
				}
			}
			catch (System.Net.WebException)
			{
			}
			catch (Exception e)
			{
				Loger.StartLog(e);
				FirebaseCrash.Report(e);
			}
		}

		/// <summary>
		/// Sends all unsent GPS points in one call, then sleeps 30 seconds and repeats.
		/// The loop ends when no unsent points remain, login fails, the answer does not match, or
		/// an exception is thrown.
		/// </summary>
		private static void SendGPS2Server_Private()
		{
			var current = 0;
			try
			{
				while (true)
				{
				System.Net.ServicePointManager.Expect100Continue = true;
				current = 1;
				List<ClsGps> items = ClsGps.GetAll_NotSent2Server();
				current = 2;
				if (items == null)
				{
					return;
				}

				current = 3;
				if (items.Count == 0)
				{
					return;
				}

				current = 4;
				IxriVan service = new IxriVan();
				current = 5;
				service.Timeout = 999999;
				current = 6;
				service.CookieContainer = new System.Net.CookieContainer();
				service.AllowAutoRedirect = true;
				current = 7;
				if (!service.Login2(LoginInfo.UserName, LoginInfo.Password, LoginInfo.ExtentionIxriVan))
				{
					return;
				}

				current = 8;
				List<IXRIVAN.galtemex.IxriVan.WebGPS> list = new List<IXRIVAN.galtemex.IxriVan.WebGPS>();
				current = 9;
				foreach (ClsGps item in items)
				{
					current = 10;
					// Only Ime, UserAccId, LocationParameters and DateM carry data. The other
					// fields are sent blank or zero.
					IXRIVAN.galtemex.IxriVan.WebGPS webGPS = new IXRIVAN.galtemex.IxriVan.WebGPS();
					current = 11;
					webGPS.Ime = LoginInfo.Ime;
					current = 12;
					webGPS.UserAccId = (short)item.UserAccId;
					current = 13;
					webGPS.LocationParameters = item.Location;
					current = 14;
					webGPS.DateM = item.DateM;
					current = 15;
					webGPS.Accuracy = "";
					current = 16;
					webGPS.Altitude = "";
					current = 17;
					webGPS.Bearing = "";
					current = 18;
					webGPS.Latitude = 0;
					current = 19;
					webGPS.Longitude = 0;
					current = 20;
					webGPS.Speed = "";
					current = 21;
					webGPS.Time = "";
					current = 22;
					webGPS.UId = 0;
					current = 23;
					list.Add(webGPS);
					current = 24;
				}

				current = 25;
				List<int> ids = service.Gps_SaveList(list.ToArray(), (short)LoginInfo.GetUserAccId(), LoginInfo.Ime).ToList();
				// The returned ids are paired with the local points by position, so their count
				// must match exactly. Example: 3 points sent and ids 101, 102 and 103 returned
				// give the points those ServerIds in order. With only 2 ids returned, nothing is
				// saved and the loop ends.
				if (ids.Count <= 0 || ids.Count != items.Count)
				{
					return;
				}

				current = 26;
				for (var i = 0; i < items.Count; i++)
				{
					current = 27;
					items[i].ServerId = ids[i];
					current = 28;
					items[i].Save();
					current = 29;
				}

				current = 30;
				System.Threading.Thread.Sleep(30 * 1000); //Sleep for 30 seconds
				current = 31;
				current = 32;
				}
			}
			catch (System.Net.WebException)
			{
			}
			catch (Exception e)
			{
				// If logging with the user name throws, it is tried again with only the step
				// marker.
				try
				{
					Loger.StartLog(e, current + " " + LoginInfo.UserName);
					FirebaseCrash.Report(e);
				}
				catch
				{
					Loger.StartLog(e, current.ToString());
					FirebaseCrash.Report(e);
				}
			}
		}

		/// <summary>
		/// Repeats every 30 seconds while unsent factors remain. Each round asks for a
		/// delivery-status check and then tries to send every unsent factor. The loop ends when the
		/// unsent query returns null or an empty list, or when an exception escapes.
		/// </summary>
		private static void SendPishFactor2Server_Private()
		{
			try
			{
				while (true)
				{
				GetPishFactor_Delivery(); //get delivery for sent factors to server
				List<ClsPishFactor> items = ClsPishFactor.GetAll_NotSent2Server();
				if (items == null)
				{
					return;
				}

				if (items.Count == 0)
				{
					return;
				}

				foreach (ClsPishFactor item in items)
				{
					if (!item.Send2Server())
					{
						item.ServerId = item.ServerId - 1;
						item.Save();
					}
				}

				System.Threading.Thread.Sleep(30 * 1000); //Sleep for 30 seconds
				}
			}
			catch (System.Net.WebException)
			{
			}
			catch (Exception e)
			{
				Loger.StartLog(e);
				FirebaseCrash.Report(e);
			}
		}

		/// <summary>
		/// Sends every unsent script, waits 30 seconds and checks again. It ends only when the
		/// unsent query returns null or an empty list, or when an exception escapes. Progress
		/// depends on sent scripts no longer being returned by GetAllNonSent2Server.
		/// </summary>
		private static void _SendScripts2Server()
		{
			try
			{
				while (true)
				{
				List<ClsScript> items = ClsScript.GetAllNonSent2Server();
				if (items == null || items.Count == 0)
				{
					return;
				}

				foreach (ClsScript item in items)
				{
					item.Send2Server();
				}

				System.Threading.Thread.Sleep(30 * 1000); //Sleep for 30 seconds
				}
			}
			catch (System.Net.WebException)
			{
			}
			catch (Exception e)
			{
				Loger.StartLog(e);
				FirebaseCrash.Report(e);
			}
		}


		/// <summary>
		/// Downloads the depot list and saves each depot on its own. DepotsLastSync is set from a
		/// new IxriVan proxy even when the list is null or empty.
		/// </summary>
		private static void Reload_Depot_Private()
		{
			Stopwatch stopper = new Stopwatch();
			Stopwatch stopperWeb = new Stopwatch();
			stopper.Start();
			var current = 0;
			try
			{
				current = 3;
				Products service = new Products();
				current = 4;
				service.CookieContainer = new System.Net.CookieContainer();
				service.EnableDecompression = true;
				current = 5;
				stopperWeb.Start();
				if (!service.Login2(LoginInfo.UserName, LoginInfo.Password, LoginInfo.ExtentionProducts))
				{
					return;
				}

				current = 6;
				service.Timeout = 99999;
				current = 7;
				current = 8;
				WebDepot[] list = service.Depot_List(10000, false);
				stopperWeb.Stop();
				current = 9;
				if (list != null && list.Length != 0)
				{
					foreach (WebDepot wLan in list)
					{
						current = 10;
						ClsDepot lan = new ClsDepot(wLan.Id, wLan.Name, wLan.Description, wLan.Status, wLan.Manfi);
						current = 11;
						lan.Save();
						current = 12;
					}
				}

				current = 13;
				Settings.DepotsLastSync = new IxriVan().ServerTime();
				current = 14;
			}
			catch (System.Net.WebException)
			{
			}
			catch (Exception e)
			{
				Loger.StartLog(e, current.ToString());
				FirebaseCrash.Report(e);
			}

			DepotStateChanged?.Invoke(null, new StateChangedEventArgs(DataLoadState.NotUpdating));
			stopper.Stop();
			var elapsedTime = stopper.Elapsed;
			var elapsedTimeInWeb = stopperWeb.Elapsed;
			var bundle = new Android.OS.Bundle();
			bundle.PutString("method_name", "Depot");
			bundle.PutString("total_time_seconds", elapsedTime.TotalSeconds.ToString("N3"));
			bundle.PutString("service_time_seconds", elapsedTimeInWeb.TotalSeconds.ToString("N3"));
			bundle.PutString("ratio", (elapsedTimeInWeb.TotalSeconds / elapsedTime.TotalSeconds).ToString("N3"));
			bundle.PutString("username", LoginInfo.UserName);
			Main_Activity.SendFirebaseEvent("Webservice_Update_Performance", bundle);
		}

		/// <summary>
		/// Creates a customer on the server from the few fields a client form supplies. The rest is
		/// filled with empty strings, a new GUID and the current time. Returns true only when login
		/// succeeds and the server returns a positive value. On success, a customer reload is
		/// started in the background but not awaited.
		/// </summary>
		public static bool RegisterCustomer(ClsCustomerDetail cus)
		{
			int Success = 0;
			try
			{
				Hesab service = new Hesab
				{
					Timeout = 15000,
					EnableDecompression = true,
					CookieContainer = new System.Net.CookieContainer()
				};
				WebCus customer = new WebCus
				{
					Name = cus.Name,
					Family = cus.Family,
					Tel1 = cus.Tel1,
					Mob1 = cus.Mob1,
					Address1 = cus.Address1,
					Location = cus.Location,
					Description = cus.Description,
					GUID = Guid.NewGuid(),
					Title = 1,
					IdGroup = cus.IdGroup,
					HesabType = 1,
					Fax = "",
					Mob2 = "",
					Tel2 = "",
					Address2 = "",
					Code = "0",
					CodeMeli = "",
					Company = "",
					EghtesadiNo = "",
					Date = DateTime.Now,
					Job = "",
					PicFace = "",
					PicSign = "",
					RSTR9 = "",
					RSTR1 = "",
					RSTR10 = "",
					RSTR2 = "",
					RSTR3 = "",
					RSTR4 = "",
					RSTR5 = "",
					RSTR6 = "",
					RSTR7 = "",
					RSTR8 = "",
					Modified = DateTime.Now,
					Zip = "",
					RT1 = "",
					RT2 = "",
					RT3 = "",
					RT10 = "",
					RT4 = "",
					RT5 = "",
					RT6 = "",
					RT7 = "",
					RT8 = "",
					RT9 = "",
					Status = true
				};
				if (customer.IdGroup == 0)
				{
					customer.IdGroup = 2;
				}

				if (service.Login2(LoginInfo.UserName, LoginInfo.Password, LoginInfo.ExtentionHesab))
				{
					Success = service.Customer_AddFromClients(customer);
				}

				if (Success > 0)
				{
					Reload_Customers();
				}


				return Success > 0;
			}
			catch (System.Net.WebException)
			{
				return false;
			}
			catch (Exception e)
			{
				Loger.StartLog(e);
				FirebaseCrash.Report(e);
				return false;
			}
		}

		/// <summary>
		/// Same request as RegisterCustomer. The blocking proxy calls run on pool threads, and the
		/// customer reload is awaited before the result is returned.
		/// </summary>
		public static async Task<bool> RegisterCustomerAsync(ClsCustomerDetail cus)
		{
			var success = 0;
			try
			{
				var service = new Hesab
				{
					Timeout = 15000,
					EnableDecompression = true,
					CookieContainer = new System.Net.CookieContainer()
				};
				WebCus customer = new WebCus
				{
					Name = cus.Name,
					Family = cus.Family,
					Tel1 = cus.Tel1,
					Mob1 = cus.Mob1,
					Address1 = cus.Address1,
					Location = cus.Location,
					Description = cus.Description,
					GUID = Guid.NewGuid(),
					Title = 1,
					IdGroup = cus.IdGroup,
					HesabType = 1,
					Fax = "",
					Mob2 = "",
					Tel2 = "",
					Address2 = "",
					Code = "0",
					CodeMeli = "",
					Company = "",
					EghtesadiNo = "",
					Date = DateTime.Now,
					Job = "",
					PicFace = "",
					PicSign = "",
					RSTR9 = "",
					RSTR1 = "",
					RSTR10 = "",
					RSTR2 = "",
					RSTR3 = "",
					RSTR4 = "",
					RSTR5 = "",
					RSTR6 = "",
					RSTR7 = "",
					RSTR8 = "",
					Modified = DateTime.Now,
					Zip = "",
					RT1 = "",
					RT2 = "",
					RT3 = "",
					RT10 = "",
					RT4 = "",
					RT5 = "",
					RT6 = "",
					RT7 = "",
					RT8 = "",
					RT9 = "",
					Status = true
				};
				if (customer.IdGroup == 0)
				{
					customer.IdGroup = 2;
				}

				if (await Task.Run(() =>
				{
					return service.Login2(LoginInfo.UserName, LoginInfo.Password, LoginInfo.ExtentionHesab);
				}))
				{
					success = await Task.Run(() => { return service.Customer_AddFromClients(customer); });
				}

				if (success > 0)
				{
					await Reload_CustomersAsync();
				}


				return success > 0;
			}
			catch (System.Net.WebException)
			{
				return false;
			}
			catch (Exception e)
			{
				Loger.StartLog(e);
				FirebaseCrash.Report(e);
				return false;
			}
		}

		/// <summary>
		/// Loads from the local table when the cache is null or empty. An empty table means every
		/// access queries it again.
		/// </summary>
		public static List<ClsCustomerSummary> Customers
		{
			get
			{
				if (_customers == null)
				{
					_customers = new List<ClsCustomerSummary>();
				}

				if (_customers.Count <= 0)
				{
					_customers = ClsCustomerSummary.GetAll();
				}

				return _customers;
			}
		}

		/// <summary>
		/// Async form of the Customers getter, with the same null and empty rules, loading through
		/// ClsCustomerSummary.GetAllAsync.
		/// </summary>
		public static async Task<List<ClsCustomerSummary>> GetCustomersAsync()
		{
			if (_customers == null)
			{
				_customers = new List<ClsCustomerSummary>();
			}

			if (_customers.Count <= 0)
			{
				_customers = await ClsCustomerSummary.GetAllAsync();
			}

			return _customers;
		}

		/// <summary>
		/// Shared cache. The workers and getters swap in whole new lists instead of changing items
		/// in place, so a reader keeps the instance that was current when it read.
		/// </summary>
		private static List<ClsCustomerSummary> _customers = new List<ClsCustomerSummary>();

		/// <summary>
		/// Loaded lazily like Customers. After a successful save, ReloadCustomer_Groups_Private
		/// puts a fresh list here.
		/// </summary>
		public static List<ClsCusGroup> CustomerGroups
		{
			get
			{
				if (_customerGroups == null)
				{
					_customerGroups = new List<ClsCusGroup>();
				}

				if (_customerGroups.Count <= 0)
				{
					_customerGroups = ClsCusGroup.GetAll();
				}

				return _customerGroups;
			}
		}

		private static List<ClsCusGroup> _customerGroups = new List<ClsCusGroup>();

		/// <summary>
		/// An empty cache is filled through RefreshProducts, so simply reading this can raise
		/// ProductCountChanged.
		/// </summary>
		public static List<ClsProducts> Products
		{
			get
			{
				if (_products == null)
				{
					_products = new List<ClsProducts>();
				}

				if (_products.Count <= 0)
				{
					RefreshProducts();
				}

				return _products;
			}
		}

		private static List<ClsProducts> _products = new List<ClsProducts>();

		/// <summary>
		/// An empty cache is filled through RefreshProductGroups, which also starts a server reload
		/// when the local table is empty too.
		/// </summary>
		public static List<ClsPrdGroup> ProductGroups
		{
			get
			{
				if (_productGroup == null)
				{
					_productGroup = new List<ClsPrdGroup>();
				}

				if (_productGroup.Count <= 0)
				{
					RefreshProductGroups();
				}

				return _productGroup;
			}
		}

		private static List<ClsPrdGroup> _productGroup = new List<ClsPrdGroup>();

		/// <summary>
		/// The setter replaces the cache directly and raises no count events. RefreshFactors
		/// compares against whatever list it finds here.
		/// </summary>
		public static List<ClsPishFactor> Factors
		{
			get
			{
				if (_pishFactor == null)
				{
					_pishFactor = new List<ClsPishFactor>();
				}

				if (_pishFactor.Count <= 0)
				{
					_pishFactor = ClsPishFactor.GetAll();
				}

				return _pishFactor;
			}
			set { _pishFactor = value; }
		}

		private static List<ClsPishFactor> _pishFactor = new List<ClsPishFactor>();

		/// <summary>
		/// Queries the local table on every read. No cache is used.
		/// </summary>
		public static List<Visit> Visits
		{
			get { return Visit.GetAll().ToList(); }
		}

		private static List<Visit> _visits = new List<Visit>();

		/// <summary>
		/// Reloaded whenever VisitDetLastSync is earlier than SettingsLastSync. Otherwise it is
		/// reloaded only when the cache is null or empty.
		/// </summary>
		public static List<VisitDet> VisitDets
		{
			get
			{
				if (Settings.VisitDetLastSync < Settings.SettingsLastSync)
				{
					_visitDets = VisitDet.GetAll().ToList();
				}
				else if (_visitDets == null || _visitDets.Count <= 0)
				{
					_visitDets = VisitDet.GetAll().ToList();
				}

				return _visitDets;
			}
		}

		private static List<VisitDet> _visitDets = new List<VisitDet>();

		/// <summary>
		/// Filters the cached factors by type. Reading Factors may first load them from the local
		/// table.
		/// </summary>
		public static List<ClsPishFactor> GetFactor(FactorTypes type)
		{
			return Factors.Where(x => x.FactorType == type).ToList();
		}

		/// <summary>
		/// Counts each factor type before and after reloading from the local table, and raises the
		/// matching event only for the types whose count changed. Example: sells going from 4 to 5,
		/// with the other types unchanged, raise only SellCountChanged carrying 5.
		/// </summary>
		public static void RefreshFactors()
		{
			if (_pishFactor == null)
			{
				_pishFactor = new List<ClsPishFactor>();
			}

			var CountOrg_Sell = _pishFactor.Count(x => x.FactorType == FactorTypes.Sell);
			var CountOrg_Buy = _pishFactor.Count(x => x.FactorType == FactorTypes.Buy);
			var CountOrg_BackBuy = _pishFactor.Count(x => x.FactorType == FactorTypes.BackBuy);
			var CountOrg_BackSell = _pishFactor.Count(x => x.FactorType == FactorTypes.BackSell);
			var CountOrg_PIsh = _pishFactor.Count(x => x.FactorType == FactorTypes.PishFactor);

			_pishFactor = ClsPishFactor.GetAll();

			var CountNew_Sell = _pishFactor.Count(x => x.FactorType == FactorTypes.Sell);
			var CountNew_Buy = _pishFactor.Count(x => x.FactorType == FactorTypes.Buy);
			var CountNew_BackSell = _pishFactor.Count(x => x.FactorType == FactorTypes.BackSell);
			var CountNew_BackBuy = _pishFactor.Count(x => x.FactorType == FactorTypes.BackBuy);
			var CountNew_PIsh = _pishFactor.Count(x => x.FactorType == FactorTypes.PishFactor);

			if (CountNew_Sell != CountOrg_Sell)
			{
				SellCountChanged?.Invoke(null, new CountChangedEventArgs(CountNew_Sell));
			}

			if (CountNew_Buy != CountOrg_Buy)
			{
				BuyCountChanged?.Invoke(null, new CountChangedEventArgs(CountNew_Buy));
			}

			if (CountNew_BackSell != CountOrg_BackSell)
			{
				BackSellCountChanged?.Invoke(null, new CountChangedEventArgs(CountNew_BackSell));
			}

			if (CountNew_BackBuy != CountOrg_BackBuy)
			{
				BackBuyCountChanged?.Invoke(null, new CountChangedEventArgs(CountNew_BackBuy));
			}

			if (CountNew_PIsh != CountOrg_PIsh)
			{
				PishfactorCountChanged?.Invoke(null, new CountChangedEventArgs(CountNew_PIsh));
			}
		}

		/// <summary>
		/// Replaces the product cache from the local table and raises ProductCountChanged only when
		/// the total changes. 120 to 121 raises it; edits that keep the count at 120 raise nothing.
		/// </summary>
		public static void RefreshProducts()
		{
			var count = _products.Count;
			_products = ClsProducts.GetAll();
			if (count != _products.Count)
			{
				ProductCountChanged?.Invoke(null, new CountChangedEventArgs(_products.Count));
			}
		}

		/// <summary>
		/// Replaces the group cache from the local table. When that comes back empty, it asks for a
		/// server reload, which runs only if no group reload is already queued or running.
		/// </summary>
		public static void RefreshProductGroups()
		{
			_productGroup = ClsPrdGroup.GetAll();
			if (_productGroup.Count <= 0)
			{
				Reload_Product_Groups();
			}
		}

		/// <summary>
		/// Uploads the image bytes to the product picture area under fileName. It then saves an SQL
		/// update of the product's pic and Modified columns as a local script and starts the script
		/// upload loop. True means these steps ran without an exception. It does not wait for the
		/// script to be sent.
		/// </summary>
		public static bool ChangeProductPicture(string pathToImage, ClsProducts prod, string fileName)
		{
			var ret = false;
			try
			{
				FileManagment fileService = new FileManagment
				{
					CookieContainer = new System.Net.CookieContainer()
				};
				fileService.Login2(LoginInfo.UserName, LoginInfo.Password, LoginInfo.ExtentionFileManagement);
				fileService.File_Create(FileManagment_Parts.Pic_PRD, fileName, System.IO.File.ReadAllBytes(pathToImage));
				IxriVan service = new IxriVan();
				fileService.CookieContainer = new System.Net.CookieContainer();
				service.Login2(LoginInfo.UserName, LoginInfo.Password, LoginInfo.ExtentionIxriVan);
				ClsScript script = new ClsScript();
				script.DateM = DateTime.Now;
				script.Description = $"Changed product: {prod.Name} image";
				// Single quotes in fileName are doubled for the SQL literal, so a'b.jpg becomes
				// 'a''b.jpg'. A null fileName gives an empty literal through ?. and string
				// concatenation.
				script.Script = "UPDATE [dbo].[Products] SET [pic] ='" + fileName?.Replace("'", "''") + "', [Modified]='" + DateTime.Now + "' WHERE [ID] ='" + prod.Id + "'";
				script.Save();
				Cache.SendScripts2Server();
				ret = true;
			}
			catch (System.Net.WebException)
			{
			}
			catch (Exception e)
			{
				Loger.StartLog(e);
				FirebaseCrash.Report(e);
			}

			return ret;
		}

		/// <summary>
		/// Every task field starts as an unstarted Task with status Created, so the first status
		/// check lets its starter launch real work. The starters replace these first objects; they
		/// never start them.
		/// </summary>
		private static Task _tUser = new Task(Reload_User_Private);

		private static Task _tPrd = new Task(Reload_Products_private);

		private static Task _tPrdgrp = new Task(Reload_Product_Groups_Private);

		private static Task _tPrdVahed = new Task(Reload_Product_Vahed_Private);

		private static Task _tCus = new Task(Reload_Customers_Private);

		private static Task _tCusTitle = new Task(ReloadCustomer_Title_Private);

		private static Task _tCusGrp = new Task(ReloadCustomer_Groups_Private);

		private static Task _tDepot = new Task(Reload_Depot_Private);

		private static Task _tPishFactor2Server = new Task(SendPishFactor2Server_Private);

		private static Task _tGetPishFactorDelivery = new Task(GetPishFactor_Delivery_Private);

		private static Task _tGps2Server = new Task(SendGPS2Server_Private);

		private static Task _tReception2Server = new Task(SendReception2Server_Private);

		private static Task _tPayment2Server = new Task(SendPayment2Server_Private);

		private static Task _tSyncAndroidTime = new Task(SyncAndroidTime_Private);

		private static Task _tSendErrors2Server = new Task(SendErrors2Server_Private);

		private static Task _tApps = new Task(Reload_AppSettings_Private);

		private static Task _tHTree = new Task(Reload_HesabTree_private);

		private static Task _tSanadDetTemp = new Task(Reload_SanadDetTemp_Private);

		/// <summary>
		/// Wrapped in a lambda because the worker returns bool and the Task constructor used here
		/// takes a void Action.
		/// </summary>
		private static Task _tPrdAnbarRelation = new Task(() => { Reload_PRDAnbarRelation_Private(); });

		private static Task _tScript = new Task(_SendScripts2Server);

		/// <summary>
		/// Starts out holding the synchronous worker. ReloadImagesAsync later replaces it with the
		/// proxy task for _ReloadImagesAsync, which is why UpdatingImages also checks
		/// WaitingForActivation.
		/// </summary>
		private static Task _tImages = new Task(_ReloadImages);
	}
}
