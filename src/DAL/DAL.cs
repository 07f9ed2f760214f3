/*
 * Keeps a local copy of customers, products, accounts, users, depots and app settings in step with
 * several web services, and pushes locally recorded receptions, pre-invoices and GPS points back
 * to the server. Each data set has a public Reload or Send method that starts a private worker on
 * its own static Thread field. A matching Updating property reads that thread's state, so callers
 * can avoid starting a second copy. Workers log in to the right service and fetch rows, often only
 * those changed since a LastSync time kept in Info.Settings. Each row is saved locally, and then
 * the matching static cache list is replaced from the local store. The public list properties
 * serve those caches, filling them from local storage or starting a reload when they are empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using IXRIVAN.galtemex.Hesab;
using IXRIVAN.galtemex.IxriVan;
using IXRIVAN.Objects;
using IXRIVAN.Info;
using IXRIVAN.galtemex.Products;
using IXRIVAN.Gadget;
using Android.Widget;
using Android.Content;
using IXRIVAN.IxriVan;

namespace IXRIVAN.DAL
{
    /// <summary>
    /// All members are static, so the caches and thread fields are shared by the whole app. A
    /// worker thread and a UI caller can reach the same list at the same time, and the workers swap
    /// in whole new list objects from GetAll rather than editing the list they replace.
    /// </summary>
    class DAL
    {
        #region Private Methods
        /// <summary>
        /// Cache of product-to-warehouse rows. It is filled from ClsPRDAnbarRelation.GetAll on
        /// first read through PRDAnbarRelation and replaced after each sync by
        /// Reload_PRDAnbarRelation_Private.
        /// </summary>
        private static List<ClsPRDAnbarRelation> _PRDAnbarRelation = new List<ClsPRDAnbarRelation>();
        /// <summary>
        /// Customer cache. Reload_Customers_Private seeds it from local storage before downloading
        /// and replaces it after saving the changed rows.
        /// </summary>
        private static List<CLSCus> _Customers = new List<CLSCus>();
        private static List<CLSHesabTree> _HesabTree = new List<CLSHesabTree>();
        private static List<CLSCusGroup> _Customer_Groups = new List<CLSCusGroup>();
        private static List<CLSCUSTitle> _Customer_Title = new List<CLSCUSTitle>();

        /// <summary>
        /// Product cache. Both the product loader and the product-warehouse loader refresh it,
        /// because each of them ends by calling Update_Products_Amount.
        /// </summary>
        private static List<CLSProducts> _Products = new List<CLSProducts>();
        private static List<CLSPrdGroup> _Product_Group = new List<CLSPrdGroup>();
        private static List<CLSPRDVahed> _Product_Vahed = new List<CLSPRDVahed>();
        private static List<CLSPRDVahedMulti> _Product_MultiVahed = new List<CLSPRDVahedMulti>();
        private static List<CLSDepot> _Depot = new List<CLSDepot>();
        private static List<CLSUser> _User = new List<CLSUser>();

        private static List<CLSPishFactor> _PishFactor = new List<CLSPishFactor>();
        private static List<CLSPishfactorDetails> _PishFactor_Dets = new List<CLSPishfactorDetails>();

        /// <summary>
        /// Settings cache, rebuilt from CLSSetting.GetAll after each settings sync.
        /// </summary>
        private static List<CLSSetting> _Settings = new List<CLSSetting>();
        #endregion

        #region Public Methods

        /// <summary>
        /// Starts every loader and sender without waiting for any of them. Each call below only
        /// launches a thread, so this method returns before any data arrives, and the call order
        /// decides which thread starts first, not which one finishes first.
        /// </summary>
        public static void LoadAllData()
        {

            try
            {
                // Every worker logs in with these values, so nothing is launched while either of
                // them is empty.
                if (LoginInfo.UserName == "" || LoginInfo.Password == "")
                    return;

                Reload_User();
                Reload_AppSettings();
                Reload_Customers();
                ReloadCustomer_Title();
                ReloadCustomer_Groups();
                Reload_Products();
                ReloadCustomer_Groups();
                ReloadCustomer_Title();
                Reload_Depot();
                // The senders loop on their own until nothing is left unsent, so they are started
                // alongside the loaders instead of after them.
                SendPishFactor2Server();
                SendReception2Server();
                Reload_Products_MultiVahed();
                Reload_HesabTree();
                Reload_SanadDetTemp();
                Reload_PRDAnbarRelation();
                SendGPS2Server();
            }
            catch (Exception ex)
            {
                // If a launch throws, the listed fields are replaced with fresh unstarted threads.
                // An unstarted thread is neither alive nor running, so the matching Updating flags
                // read false and a later Reload call can start them.
                _t_PRD = new Thread(Reload_Products_private);
                _t_PRDGRP = new Thread(Reload_Product_Groups_Private);
                _t_PRD_Vahed = new Thread(Reload_Product_Vahed_Private);
                _t_Cus = new Thread(Reload_Customers_Private);
                _t_CusTitle = new Thread(ReloadCustomer_Title_Private);
                _t_CusGRP = new Thread(ReloadCustomer_Groups_Private);
                _t_Depot = new Thread(Reload_Depot_Private);
                _t_PishFactor2Server = new Thread(SendPishFactor2Server_Private);
                _t_APPS = new Thread(Reload_AppSettings_Private);
                _t_PRD_VMulti = new Thread(Reload_Products_MultiVahed_private);
                _t_HTree = new Thread(Reload_HesabTree_private);
                _t_SanadDetTemp = new Thread(Reload_SanadDetTemp_Private);
            }
        }

        #region Reload
        /// <summary>
        /// The static initializers create unstarted threads, so every Updating flag reads false
        /// before the first reload. A .NET Thread can be started only once, which is why most
        /// Reload methods build a new Thread before each Start.
        /// </summary>
        private static Thread _t_User = new Thread(Reload_User_Private);
        private static Thread _t_PRD = new Thread(Reload_Products_private);
        private static Thread _t_PRDGRP = new Thread(Reload_Product_Groups_Private);
        private static Thread _t_PRD_Vahed = new Thread(Reload_Product_Vahed_Private);
        private static Thread _t_Cus = new Thread(Reload_Customers_Private);
        private static Thread _t_CusTitle = new Thread(ReloadCustomer_Title_Private);
        private static Thread _t_CusGRP = new Thread(ReloadCustomer_Groups_Private);
        private static Thread _t_Depot = new Thread(Reload_Depot_Private);
        private static Thread _t_PishFactor2Server = new Thread(SendPishFactor2Server_Private);
        private static Thread _t_GPS2Server = new Thread(SendGPS2Server_Private);
        private static Thread _t_Reception2Server = new Thread(SendReception2Server_Private);
        private static Thread _t_APPS = new Thread(Reload_AppSettings_Private);
        private static Thread _t_PRD_VMulti = new Thread(Reload_Products_MultiVahed_private);
        private static Thread _t_HTree = new Thread(Reload_HesabTree_private);
        private static Thread _t_SanadDetTemp = new Thread(Reload_SanadDetTemp_Private);
        private static Thread _t_PRDAnbarRelation = new Thread(Reload_PRDAnbarRelation_Private);
        
        /// <summary>
        /// True while the user loader thread has been started and has not yet finished; an
        /// unstarted or ended thread reads false. Each Updating property below applies this same
        /// test to its own thread field.
        /// </summary>
        public static bool Updating_User
        {
            get
            {
                if (_t_User.IsAlive || _t_User.ThreadState == ThreadState.Running)
                    return true;
                else
                    return false;
            }
        }
        public static bool Updating_AppSettings
        {
            get
            {
                if (_t_APPS.IsAlive || _t_APPS.ThreadState == ThreadState.Running)
                    return true;
                else
                    return false;
            }
        }
        public static bool Updating_PRDAnbarRelation
        {
            get
            {
                if (_t_PRDAnbarRelation.IsAlive || _t_PRDAnbarRelation.ThreadState == ThreadState.Running)
                    return true;
                else
                    return false;
            }
        }
        public static bool Updating_SanadDetTemp
        {
            get
            {
                if (_t_SanadDetTemp.IsAlive ||_t_SanadDetTemp.ThreadState == ThreadState.Running)
                    return true;
                else
                    return false;
            }
        }
        public static bool Updating_Customers
        {
            get
            {
                if (_t_Cus.IsAlive || _t_Cus.ThreadState == ThreadState.Running)
                    return true;
                else
                    return false;
            }
        }
        public static bool Updating_CustGRP
        {
            get
            {
                if (_t_CusGRP.IsAlive || _t_CusGRP.ThreadState == ThreadState.Running)
                    return true;
                else
                    return false;
            }
        }
        /// <summary>
        /// Starts the settings worker only when none is in progress, always on a new Thread. If
        /// Start throws, the field gets a fresh unstarted thread so the next call can try again.
        /// The return value is always the empty string, and the other Reload methods below follow
        /// the same shape.
        /// </summary>
        static public string Reload_AppSettings()
        {
            if (Updating_AppSettings == false)
            {
                try
                {
                    _t_APPS = new Thread(Reload_AppSettings_Private);
                    _t_APPS.Start();
                }
                catch (Exception e)
                {
                    _t_APPS = new Thread(Reload_AppSettings_Private);
                }
            }
            return "";
        }
        static public string Reload_User()
        {
            if (Updating_User == false)
            {
                try
                {
                    _t_User = new Thread(Reload_User_Private);
                    _t_User.Start();
                }
                catch (Exception e)
                {
                    _t_User = new Thread(Reload_User_Private);
                }
            }
            return "";
        }
        /// <summary>
        /// Logs in to the IxriVan service, asks for the settings changed since Settings_LastSync,
        /// saves each one as a CLSSetting and then refreshes the cache. Any failure is swallowed
        /// and leaves LastSync and the cache as they were, so the next run asks for the same range
        /// again.
        /// </summary>
        public static void Reload_AppSettings_Private()
        {
            try
            {
                galtemex.IxriVan.IxriVan svr = new galtemex.IxriVan.IxriVan();
                // The CookieContainer is set before Login2 so that the session cookie returned by
                // the login is kept and sent with the later calls on the same proxy. Every worker
                // repeats this step before logging in.
                svr.CookieContainer = new System.Net.CookieContainer();
                svr.Login2(LoginInfo.UserName, LoginInfo.Password, LoginInfo.Extention_IxriVan);
                // Server time is read before the list is requested and stored only after every row
                // has been saved. The next run then asks for changes starting from the moment this
                // download began.
                DateTime time = svr.ServerTime();
                WebApplicationSetting[] Settings = svr.APPSettings_List(global::IXRIVAN.Info.Settings.Settings_LastSync);
                foreach (WebApplicationSetting webSetting in Settings)
                {
                    CLSSetting setting = new CLSSetting(webSetting.Name, webSetting.Val);
                    setting.Save();
                }
                Info.Settings.Settings_LastSync = time;
                _Settings = CLSSetting.GetAll();
            }
            catch (Exception ex)
            {
            }
        }


        /// <summary>
        /// Launches the customer worker unless Updating_Customers reports one already running.
        /// </summary>
        static public string Reload_Customers()
        {
            if (Updating_Customers == false)
            {
                try
                {
                    _t_Cus = new Thread(Reload_Customers_Private);
                    _t_Cus.Start();
                }
                catch (Exception e)
                {
                    _t_Cus = new Thread(Reload_Customers_Private);
                }
            }
            return "";
        }
        /// <summary>
        /// Fills the cache from local storage first, so readers see the stored customers while the
        /// download runs. It then saves every customer changed since Customers_LastSync and
        /// advances that mark to the server time.
        /// </summary>
        public static void Reload_Customers_Private()
        {
            try
            {

                if (_Customers.Count == 0)
                    _Customers = CLSCus.GetAll();

                global::IXRIVAN.galtemex.Hesab.Hesab svr = new global::IXRIVAN.galtemex.Hesab.Hesab();
                svr.CookieContainer = new System.Net.CookieContainer();
                svr.Login2(LoginInfo.UserName, LoginInfo.Password, LoginInfo.Extention_Hesab);

                DateTime time = svr.ServerTime();

                WebCus[] CUS = svr.Customer_List_Modified(global::IXRIVAN.Info.Settings.Customers_LastSync);
                // With no changed customers the method returns before touching the progress
                // counters, Customers_LastSync or the cache.
                if (CUS == null || CUS.Count() <= 0)
                    return;

                // Progress counters on DBStatus.cls: the total is the number of rows fetched, and
                // the current count rises by one after each saved row. For example, 40 changed
                // customers finish at 40 of 40.
                DBStatus.cls.Cus_Total = CUS.Count();
                DBStatus.cls.Cus_Current = 0;
                foreach (WebCus _WebCus in CUS)
                {
                    CLSCus _cus = new CLSCus(
                        _WebCus.ID, _WebCus.NAME, _WebCus.Family, _WebCus.Tel1, _WebCus.Tel2, _WebCus.FAX,
                        _WebCus.MOB1, _WebCus.Mob2, _WebCus.ADD1, _WebCus.ADD2, _WebCus.DESCRIPTION, _WebCus.ZIP
                        , _WebCus.ACCOUNT_FIRST, _WebCus.Account, _WebCus.ID_GROUP, _WebCus.STATUS, _WebCus.Title, _WebCus.EtebarCheck
                        , _WebCus.EghtesadiNO, _WebCus.CodeMeli, _WebCus.Company, _WebCus.Job, _WebCus.Etebar, _WebCus.Code
                        , _WebCus.VisitorID);
                    _cus.Save();
                    DBStatus.cls.Cus_Current += 1;
                }
                Info.Settings.Customers_LastSync = time;
                _Customers = CLSCus.GetAll();
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Applies the same not-alive and not-running test as the Updating properties, written
        /// inline for the customer title thread.
        /// </summary>
        public static string ReloadCustomer_Title()
        {
            if (!_t_CusTitle.IsAlive && _t_CusTitle.ThreadState != ThreadState.Running)
            {
                try
                {
                    _t_CusTitle = new Thread(ReloadCustomer_Title_Private);
                    _t_CusTitle.Start();
                }
                catch (Exception e)
                {
                    _t_CusTitle = new Thread(ReloadCustomer_Title_Private);
                }
            }
            return "";
        }
        /// <summary>
        /// Calls CustomerTitle_List(1000, false) with no LastSync value, so each run asks for the
        /// whole title list rather than only the changes. IDs pass through Convert.ToInt32 before
        /// each CLSCUSTitle is built and saved.
        /// </summary>
        static void ReloadCustomer_Title_Private()
        {
            try
            {
                IXRIVAN.galtemex.Hesab.Hesab svr = new global::IXRIVAN.galtemex.Hesab.Hesab();
                svr.CookieContainer = new System.Net.CookieContainer();
                svr.Login2(LoginInfo.UserName, LoginInfo.Password, LoginInfo.Extention_Hesab);

                WebCusTitle[] CusTitle = svr.CustomerTitle_List(1000, false);
                foreach (WebCusTitle _WebSal in CusTitle)
                {
                    CLSCUSTitle sal = new CLSCUSTitle(Convert.ToInt32( _WebSal.ID), _WebSal.name, _WebSal.ST);
                    sal.Save();
                }
                _Customer_Title = CLSCUSTitle.GetAll();
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Guarded by Updating_CustGRP; the worker below downloads customer groups.
        /// </summary>
        public static string ReloadCustomer_Groups()
        {
            if (Updating_CustGRP == false)
            {
                try
                {
                    _t_CusGRP = new Thread(ReloadCustomer_Groups_Private);
                    _t_CusGRP.Start();
                }
                catch (Exception e)
                {
                    _t_CusGRP = new Thread(ReloadCustomer_Groups_Private);
                }
            }
            return "";
        }
        /// <summary>
        /// Downloads customer groups with CustomerGroup_List(1000, false) on every run, saves each
        /// one and then rebuilds the group cache from local storage.
        /// </summary>
        static void ReloadCustomer_Groups_Private()
        {
            try
            {
                IXRIVAN.galtemex.Hesab.Hesab svr = new global::IXRIVAN.galtemex.Hesab.Hesab();
                svr.CookieContainer = new System.Net.CookieContainer();
                svr.Login2(LoginInfo.UserName, LoginInfo.Password, LoginInfo.Extention_Hesab);

                WebCusGroup[] CusGrp = svr.CustomerGroup_List(1000, false);
                foreach (WebCusGroup _WebCusGrp in CusGrp)
                {
                    CLSCusGroup grp = new CLSCusGroup(Convert.ToInt32( _WebCusGrp.ID), _WebCusGrp.name, _WebCusGrp.description, _WebCusGrp.statuse);
                    grp.Save();
                }
                _Customer_Groups = CLSCusGroup.GetAll();
            }
            catch (Exception ex)
            {
            }
        }


        /// <summary>
        /// Guarded by Updating_Products, so the worker starts only when no product sync thread is
        /// alive.
        /// </summary>
        static public string Reload_Products()
        {
            if (Updating_Products == false)
            {
                try
                {
                    _t_PRD = new Thread(Reload_Products_private);
                    _t_PRD.Start();
                }
                catch (Exception e)
                {
                    _t_PRD = new Thread(Reload_Products_private);
                }
            }
            return "";
        }
        /// <summary>
        /// Guarded by Updating_SanadDetTemp. That flag stays true through the final sleep in the
        /// worker, not just while its report threads are being launched.
        /// </summary>
        static public string Reload_SanadDetTemp()
        {
            if (Updating_SanadDetTemp == false)
            {
                try
                {
                    _t_SanadDetTemp = new Thread(Reload_SanadDetTemp_Private);
                    _t_SanadDetTemp.Start();
                }
                catch (Exception e)
                {
                    _t_SanadDetTemp = new Thread(Reload_SanadDetTemp_Private);
                }
            }
            return "";
        }
        static public string Reload_PRDAnbarRelation()
        {
            if (Updating_PRDAnbarRelation == false)
            {
                try
                {
                    _t_PRDAnbarRelation = new Thread(Reload_PRDAnbarRelation_Private);
                    _t_PRDAnbarRelation.Start();
                }
                catch (Exception e)
                {
                    _t_PRDAnbarRelation = new Thread(Reload_PRDAnbarRelation_Private);
                }
            }
            return "";
        }
        /// <summary>
        /// Guarded by Updating_HesabTree; the worker pulls account tree rows changed since
        /// HesabTree_LastSync.
        /// </summary>
        static public string Reload_HesabTree()
        {
            if (Updating_HesabTree == false)
            {
                try
                {
                    _t_HTree = new Thread(Reload_HesabTree_private);
                    _t_HTree.Start();
                }
                catch (Exception e)
                {
                    _t_HTree = new Thread(Reload_HesabTree_private);
                }
            }
            return "";
        }
        static public string Reload_Products_MultiVahed()
        {
            if (Updating_PRDVahed_Multi == false)
            {
                try
                {
                    _t_PRD_VMulti = new Thread(Reload_Products_MultiVahed_private);
                    _t_PRD_VMulti.Start();
                }
                catch (Exception e)
                {
                    _t_PRD_VMulti = new Thread(Reload_Products_MultiVahed_private);
                }
            }
            return "";
        }
        /// <summary>
        /// True if any of these eight loaders is running. The user, customer title, depot, product
        /// group and product unit loaders and the three sender threads are not checked here.
        /// </summary>
        static public bool Updating
        {
            get
            {
                return Updating_PRDAnbarRelation || Updating_SanadDetTemp || Updating_HesabTree || Updating_AppSettings ||
                    Updating_CustGRP || Updating_Customers || Updating_Products || Updating_PRDVahed_Multi;
            }
        }
        public static bool Updating_PRDVahed_Multi
        {
            get
            {
                if (_t_PRD_VMulti.IsAlive || _t_PRD_VMulti.ThreadState == ThreadState.Running)
                    return true;
                else
                    return false;
            }
        }
        public static bool Updating_HesabTree
        {
            get
            {
                if (_t_HTree.IsAlive || _t_HTree.ThreadState == ThreadState.Running)
                    return true;
                else
                    return false;
            }
        }
        public static bool Updating_Products
        {
            get
            {
                if (_t_PRD.IsAlive || _t_PRD.ThreadState == ThreadState.Running)
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// erro stays true only while every row saves. A Save that returns false or throws sets it
        /// to false, and then Products_Vahe_Multi_LastSync is not advanced, so the next run
        /// downloads the same rows again.
        /// </summary>
        static void Reload_Products_MultiVahed_private()
        {
            try
            {
                bool erro = true;
                // The cache is seeded from local storage before the download, so readers have data
                // while the server call runs.
                if (_Product_MultiVahed.Count == 0)
                    _Product_MultiVahed = CLSPRDVahedMulti.GetAll();

                IXRIVAN.galtemex.Products.Products svr = new IXRIVAN.galtemex.Products.Products();
                svr.CookieContainer = new System.Net.CookieContainer();
                svr.Login2(LoginInfo.UserName, LoginInfo.Password, LoginInfo.Extention_Products);

                // Server time is taken from a new IxriVan proxy without Login2, while the list
                // itself comes from the logged-in Products proxy.
                DateTime today = new galtemex.IxriVan.IxriVan().ServerTime();
                WebPRDVahed_Multi[] Vahds;

                DateTime time = Info.Settings.Products_Vahe_Multi_LastSync;
                
                Vahds = svr.Product_Vahed_Multi_List(time);
                foreach (WebPRDVahed_Multi vahd in Vahds)
                {
                    // The inner try keeps one bad row from stopping the rest of the batch; the
                    // failure only clears erro.
                    try
                    {
                        CLSPRDVahedMulti _vahd = new CLSPRDVahedMulti(vahd.PRDID, vahd.V1ID, vahd.V1QT, vahd.V1Name, vahd.V2ID,
                               vahd.V2QT, vahd.V2Name, vahd.V3ID, vahd.V3QT, vahd.V3Name, vahd.V4ID, vahd.V4QT, vahd.V4Name);

                        if (_vahd.Save() == false)
                            erro = false;
                    }

                    catch (Exception ex)
                    {
                        erro = false;
                    }
                }

                if (erro == true)
                    Info.Settings.Products_Vahe_Multi_LastSync = today;

                _Product_MultiVahed = CLSPRDVahedMulti.GetAll();
            }
            catch (Exception ex)
            {
            }
        }


        /// <summary>
        /// For every account that GetAll_ShouldUpdate returns, this starts SaveReports_ on its own
        /// thread. Live threads are capped at 30: after each start, finished threads are dropped
        /// from the list, and while more than 30 remain the loop waits in 100 ms steps and drops
        /// finished ones again.
        /// </summary>
        static void Reload_SanadDetTemp_Private()
        {
            try
            {
                List<CLSHesabTree> r = CLSHesabTree.GetAll_ShouldUpdate();
                List<Thread> _Threads = new List<Thread>();
                foreach (CLSHesabTree p in r)
                {
                    try
                    {
                        // Each report thread runs on a new CLSHesabTree built from the listed
                        // entry's type and ID, not on the listed instance itself.
                        CLSHesabTree cls = new CLSHesabTree(p.HesabType, p.HesabID);
                        Thread t1 = new Thread(cls.SaveReports_);
                        t1.Start();
                        _Threads.Add(t1);

                        _Threads = _Threads.Where(e => e.IsAlive == true).ToList();

                        while (_Threads.Count > 30)
                        {
                            _Threads = _Threads.Where(e => e.IsAlive == true).ToList();
                            Thread.Sleep(100);
                        }
                    }
                    catch(Exception ex) { }
                }
                // The worker then sleeps one second per account; for example, 12 accounts hold it
                // for 12000 ms. The report threads are not joined, so this sleep is what keeps
                // Updating_SanadDetTemp true after the last launch.
                Thread.Sleep(r.Count * 1000);
            }
            catch(Exception ex) { }
        }
        /// <summary>
        /// Requests HesabTree_List(30000, HesabTree_LastSync) from the Hesab service, saves each
        /// row, and then advances the mark and rebuilds the account cache.
        /// </summary>
        static void Reload_HesabTree_private()
        {
            try
            {
                if (_HesabTree.Count == 0)
                    _HesabTree = CLSHesabTree.GetAll();

                IXRIVAN.galtemex.Hesab.Hesab svr = new global::IXRIVAN.galtemex.Hesab.Hesab();
                svr.CookieContainer = new System.Net.CookieContainer();
                svr.Login2(LoginInfo.UserName, LoginInfo.Password, LoginInfo.Extention_Hesab);

                DateTime time = new galtemex.IxriVan.IxriVan().ServerTime();

                WebHesabtree[] Hesabs;

                DateTime tm = Info.Settings.HesabTree_LastSync;
                
                Hesabs = svr.HesabTree_List(30000, tm);
                foreach (WebHesabtree Hesab in Hesabs)
                {
                    // The web HesabType is cast through int into ENHesabType, so the two enums
                    // must keep matching numeric values. The last constructor argument is always
                    // false for rows that come from the server.
                    CLSHesabTree _Hesab = new CLSHesabTree(Hesab.ID, (ENHesabType)(int)Hesab.HesabType, Hesab.HesabID, Hesab.Level, Hesab.parent,
                        Hesab.Code, Hesab.FullCode, Hesab.UpDated, Hesab.kolID, Hesab.MoeinID, Hesab.TafsilID, Hesab.name, Hesab.ParentName, Hesab.ST,
                        Hesab.KolName, Hesab.MoeinName, Hesab.Mahieat, Hesab.MahiatName, Hesab.CodeKol, Hesab.CodeMoein, Hesab.Account, Hesab.Modified, false);

                    _Hesab.Save();
                }
                Info.Settings.HesabTree_LastSync = time;
                _HesabTree = CLSHesabTree.GetAll();
            }
            catch (Exception ex) { }
        }

        /// <summary>
        /// Saves every product-warehouse row changed since ProductsAnbar_LastSync and then calls
        /// Update_Products_Amount.
        /// </summary>
        static void Reload_PRDAnbarRelation_Private()
        {
            try
            {
                if (_PRDAnbarRelation.Count == 0)
                    _PRDAnbarRelation = ClsPRDAnbarRelation.GetAll();

                IXRIVAN.galtemex.Products.Products svr = new IXRIVAN.galtemex.Products.Products();
                svr.CookieContainer = new System.Net.CookieContainer();
                svr.Login2(LoginInfo.UserName, LoginInfo.Password, LoginInfo.Extention_Products);

                DateTime time = new galtemex.IxriVan.IxriVan().ServerTime();

                WebPrdAnbarRelation[] Relations;

                DateTime tm = Info.Settings.ProductsAnbar_LastSync;
                Relations = svr.PRDAnbarRelation_ListModified(tm);
                foreach (WebPrdAnbarRelation Relation in Relations)
                {
                    ClsPRDAnbarRelation _Relation = new ClsPRDAnbarRelation(Relation.ID_anbar, Relation.ID_Products, Relation.amount_First,
                        Relation.amount, Relation.statuse, Relation.Price, Relation.Min, Relation.Modified);

                    _Relation.Save();
                }
                // Update_Products_Amount is called on a new ClsPRDAnbarRelation(0, 0) only after
                // all relations are saved. Afterwards both the relation cache and the product
                // cache are reloaded from local storage.
                new ClsPRDAnbarRelation(0, 0).Update_Products_Amount();
                Info.Settings.ProductsAnbar_LastSync = time;
                _PRDAnbarRelation = ClsPRDAnbarRelation.GetAll();

                _Products = CLSProducts.GetAll();
            }
            catch (Exception ex) { }
        }
        /// <summary>
        /// Follows the same flow as the customer worker, using Products_LastSync and the PRD
        /// progress counters. After saving, Update_Products_Amount runs before the product cache is
        /// reloaded.
        /// </summary>
        static void Reload_Products_private()
        {
            try
            {
                if (_Products.Count == 0)
                    _Products = CLSProducts.GetAll();

                IXRIVAN.galtemex.Products.Products svr = new IXRIVAN.galtemex.Products.Products();
                svr.CookieContainer = new System.Net.CookieContainer();
                svr.Login2(LoginInfo.UserName, LoginInfo.Password, LoginInfo.Extention_Products);

                DateTime time = new galtemex.IxriVan.IxriVan().ServerTime();
                webProducts[] Prds;
                DateTime tm = Info.Settings.Products_LastSync;
                Prds = svr.Product_List_Modified(tm);
                // An empty list sets the counters to 0 of 0 and returns without moving
                // Products_LastSync.
                DBStatus.cls.PRD_Total = Prds.Count();
                DBStatus.cls.PRD_Current = 0;
                if (Prds == null || Prds.Count() <= 0)
                    return;

                foreach (webProducts Prd in Prds)
                {
                    CLSProducts _Prd = new CLSProducts(
                        Prd.ID, Prd.ID_PRODUCTS, Prd.Vahed, Prd.name, Prd.description, Prd.ID_GROUP, Prd.statuse,
                        Prd.buy1, Prd.buy2, Prd.buy3, Prd.sell1, Prd.sell2, Prd.sell3, Prd.sell4, Prd.sell5, Prd.sell6
                        , Prd.sell7, Prd.sell8, Prd.pic, Prd.modified, Prd.H, Prd.W, Prd.Weight, Prd.T1, Prd.T2
                        , Prd.T3, Prd.T4, Prd.T5, Prd.T6, Prd.T7, Prd.T8, Prd.Mojodi
                        , Prd.BAZARYABPERCENT, Prd.Discount_Percent, Prd.VahedName, Prd.GroupName, Prd.Amount);
                    _Prd.Save();
                    DBStatus.cls.PRD_Current += 1;
                }
                Info.Settings.Products_LastSync = time;
                new ClsPRDAnbarRelation(0, 0).Update_Products_Amount();
                _Products = CLSProducts.GetAll();
            }
            catch (Exception ex) { }
        }

        /// <summary>
        /// Unlike the methods above, this starts the existing thread object. The first call starts
        /// the initial thread. Once that thread has run, Start throws ThreadStateException, the
        /// catch installs a fresh unstarted thread, and that thread is started by the following
        /// call.
        /// </summary>
        static public string Reload_Product_Groups()
        {
            if (_t_PRDGRP.IsAlive == false && _t_PRDGRP.ThreadState != ThreadState.Running)
            {
                try
                {
                    _t_PRDGRP.Start();
                }
                catch (Exception e)
                {
                    _t_PRDGRP = new Thread(Reload_Product_Groups_Private);
                }
            }
            return "";
        }

        /// <summary>
        /// Returns at once when the group cache already holds entries, so the server is asked only
        /// while the cache is empty. Product_Groups refills the cache from local storage before it
        /// decides to call this.
        /// </summary>
        public static void Reload_Product_Groups_Private()
        {
            try
            {
                if (_Product_Group.Count() > 0)
                    return;

                IXRIVAN.galtemex.Products.Products svr = new IXRIVAN.galtemex.Products.Products();
                svr.CookieContainer = new System.Net.CookieContainer();
                svr.Login2(LoginInfo.UserName, LoginInfo.Password, LoginInfo.Extention_Products);


                WebPrdGroup[] PRDGRP = svr.Product_Group_List(1000, 0, false);
                foreach (WebPrdGroup _WebPrdGRP in PRDGRP)
                {
                    CLSPrdGroup grp = new CLSPrdGroup(Convert.ToInt32( _WebPrdGRP.ID), _WebPrdGRP.name, _WebPrdGRP.description, _WebPrdGRP.statuse);
                    grp.Save();
                }
                _Product_Group = CLSPrdGroup.GetAll();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Uses the same start pattern as Reload_Product_Groups: it starts the existing thread and
        /// replaces it only when Start throws.
        /// </summary>
        static public string Reload_Product_Vahed()
        {
            if (_t_PRD_Vahed.IsAlive == false && _t_PRD_Vahed.ThreadState != ThreadState.Running)
            {
                try
                {
                    _t_PRD_Vahed.Start();
                }
                catch (Exception e)
                {
                    _t_PRD_Vahed = new Thread(Reload_Product_Vahed_Private);
                }
            }
            return "";
        }
        /// <summary>
        /// Downloads the full unit list with Product_Vahed_List(1000, false), converts each ID with
        /// Convert.ToInt32, saves it and rebuilds the unit cache.
        /// </summary>
        static void Reload_Product_Vahed_Private()
        {
            try
            {
                IXRIVAN.galtemex.Products.Products svr = new global::IXRIVAN.galtemex.Products.Products();
                svr.CookieContainer = new System.Net.CookieContainer();
                svr.Login2(LoginInfo.UserName, LoginInfo.Password, LoginInfo.Extention_Products);

                WebPrdVahed[] PRDVahed = svr.Product_Vahed_List(1000, false);
                foreach (WebPrdVahed _WebPRDVahed in PRDVahed)
                {
                    CLSPRDVahed vahed = new CLSPRDVahed(Convert.ToInt32( _WebPRDVahed.ID), _WebPRDVahed.name, _WebPRDVahed.description, _WebPRDVahed.statuse);
                    vahed.Save();
                }
                _Product_Vahed = CLSPRDVahed.GetAll();
            }
            catch (Exception ex)
            {
            }
        }


        /// <summary>
        /// Uses the same start-existing-thread pattern as Reload_Product_Groups, this time for
        /// depots.
        /// </summary>
        static public string Reload_Depot()
        {
            if (_t_Depot.IsAlive == false && _t_Depot.ThreadState != ThreadState.Running)
            {
                try
                {
                    _t_Depot.Start();
                }
                catch (Exception e)
                {
                    _t_Depot = new Thread(Reload_Depot_Private);
                }
            }
            return "";
        }

        /// <summary>
        /// Downloads the user list with List_UserAcc(10000, false), converts ID and DepotID with
        /// Convert.ToInt32, saves each CLSUser and then refreshes the user cache.
        /// </summary>
        static void Reload_User_Private()
        {
            try
            {
                IXRIVAN.galtemex.IxriVan.IxriVan svr = new galtemex.IxriVan.IxriVan();
                svr.CookieContainer = new System.Net.CookieContainer();
                svr.Login2(global::IXRIVAN.Info.LoginInfo.UserName, global::IXRIVAN.Info.LoginInfo.Password, Info.LoginInfo.Extention_IxriVan);

                Web_UserACC[] us = svr.List_UserAcc(10000, false);
                foreach (Web_UserACC _u in us)
                {
                    CLSUser us1 = new CLSUser(Convert.ToInt32( _u.ID), _u.Name, _u.Pass, _u.Description, _u.Statuse, Convert.ToInt32(_u.DepotID), _u.Code
                        , _u.BankID1, _u.BankID2, _u.BankID3, _u.BankID4, _u.SandoghID);
                    us1.Save();
                }

                _User = CLSUser.GetAll();
            }
            catch (Exception ex)
            {
            }
        }


        /// <summary>
        /// Uses the same start pattern as Reload_Product_Groups. After the GPS thread has ended, a
        /// call only replaces it, so the upload starts again on the call after that.
        /// </summary>
        public static void SendGPS2Server()
        {
            if (_t_GPS2Server.IsAlive == false)
            {
                if (_t_GPS2Server.ThreadState == ThreadState.Running)
                    return;

                try
                {
                    _t_GPS2Server.Start();
                }
                catch (Exception e)
                {
                    _t_GPS2Server = new Thread(SendGPS2Server_Private);
                }
            }
        }

        /// <summary>
        /// Unlike the other two Send methods, this builds a new thread before each Start, so one
        /// call is enough once the previous thread has ended.
        /// </summary>
        public static void SendPishFactor2Server()
        {
            if (_t_PishFactor2Server.IsAlive == false)
            {
                if (_t_PishFactor2Server.ThreadState == ThreadState.Running)
                    return;

                try
                {
                    _t_PishFactor2Server = new Thread(SendPishFactor2Server_Private);
                    _t_PishFactor2Server.Start();
                }
                catch (Exception e)
                {
                    _t_PishFactor2Server = new Thread(SendPishFactor2Server_Private);
                }
            }
        }

        /// <summary>
        /// Uses the same start-existing-thread pattern as SendGPS2Server, this time for receptions.
        /// </summary>
        public static void SendReception2Server()
        {
            if (_t_Reception2Server.IsAlive == false)
            {
                if (_t_Reception2Server.ThreadState == ThreadState.Running)
                    return;

                try
                {
                    _t_Reception2Server.Start();
                }
                catch (Exception e)
                {
                    _t_Reception2Server = new Thread(SendReception2Server_Private);
                }
            }
        }

        /// <summary>
        /// Loops until no unsent receptions remain. Each pass sends every pending reception; when a
        /// send fails, it lowers that record's ServerID by one and saves it. It then waits 30000 ms
        /// and asks GetAll_NotSent2Server again. A null or empty list ends the thread, and any
        /// exception ends it silently.
        /// </summary>
        static void SendReception2Server_Private()
        {
            try
            {
                while (true)
                {
                List<CLSReception> Reces = CLSReception.GetAll_NotSent2Server();
                if (Reces == null)
                    return;
                if (Reces.Count == 0)
                    return;

                foreach (CLSReception rc in Reces)
                {
                    if (rc.Send2Server() == false)
                    {
                        rc.ServerID--;
                        rc.Save();
                    }
                }

                Thread.Sleep(30000);
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Each pass logs in with Login rather than Login2 and wraps every unsent point in a
        /// WebGPS. Each WebGPS carries only the device IME, the user, the location text and the
        /// date, with the other fields blanked. The whole batch is uploaded in one GPS_List_Save
        /// call, and the loop repeats every 30000 ms until the unsent list is null or empty.
        /// </summary>
        static void SendGPS2Server_Private()
        {
            try
            {
                while (true)
                {
                List<CLSGPS> GPSs = CLSGPS.GetAll_NotSent2Server();
                if (GPSs == null)
                    return;
                if (GPSs.Count == 0)
                    return;

                galtemex.IxriVan.IxriVan svr = new global::IXRIVAN.galtemex.IxriVan.IxriVan();
                svr.CookieContainer = new System.Net.CookieContainer();
                svr.Login(LoginInfo.UserName, LoginInfo.Password);

                List<WebGPS> webs = new List<WebGPS>();
                foreach (CLSGPS g in GPSs)
                {
                    WebGPS cls = new WebGPS();
                    cls.IME = Info.LoginInfo.IME;
                    cls.UserACCID = (short)g.UserACCID;
                    cls.LocationParameters = g.Location;
                    cls.DateM = g.DateM;
                    cls.Accuracy = "";
                    cls.Altitude = "";
                    cls.Bearing = "";
                    cls.Latitude = 0;
                    cls.Longitude = 0;
                    cls.Speed = "";
                    cls.Time = "";
                    cls.UID = 0;

                    webs.Add(cls);
                }

                // The returned IDs are matched to points by position, so the server must return
                // one ID per point in the same order. A shorter array throws when it is indexed,
                // which ends the loop through the catch.
                List<int> s = (svr.GPS_List_Save(webs.ToArray(), (short)Info.LoginInfo.UserAccID, global::IXRIVAN.Info.LoginInfo.IME).ToList());

                for (int i = 0; i < GPSs.Count; i++)
                {
                    GPSs[i].ServerID = s[i];
                    GPSs[i].Save();
                }
                Thread.Sleep(30000);
                }
            }
            catch (Exception ex)
            {
                // The inner try keeps a failure while building the message against
                // Main_Activity.MainContext from escaping the worker thread.
                try
                {
                    Toast.MakeText(Main_Activity.MainContext, ex.Message, ToastLength.Long);
                }
                catch (Exception e) { }
            }
        }

        /// <summary>
        /// Works like the reception sender: a failed send lowers ServerID by one and saves the
        /// pre-invoice, then the loop waits 30000 ms and queries again until nothing unsent
        /// remains.
        /// </summary>
        static void SendPishFactor2Server_Private()
        {
            try
            {
                while (true)
                {
                List<CLSPishFactor> PishFactor = CLSPishFactor.GetAll_NotSent2Server();
                if (PishFactor == null)
                    return;
                if (PishFactor.Count == 0)
                    return;

                foreach (CLSPishFactor pf in PishFactor)
                {
                    if (pf.Send2Server() == false)
                    {
                        pf.ServerID--;
                        pf.Save();
                    }
                }

                Thread.Sleep(30000);
                }
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Returns at once when depots are already cached, so the server is asked only while the
        /// depot cache is empty.
        /// </summary>
        static void Reload_Depot_Private()
        {
            try
            {
                if (_Depot.Count() > 0)
                    return;

                IXRIVAN.galtemex.Products.Products svr = new IXRIVAN.galtemex.Products.Products();
                svr.CookieContainer = new System.Net.CookieContainer();
                svr.Login2(LoginInfo.UserName, LoginInfo.Password, LoginInfo.Extention_Products);

                WebDepot[] depot = svr.Depot_List(1000, false);
                foreach (WebDepot _webDepot in depot)
                {
                    CLSDepot cls = new CLSDepot(_webDepot.ID, _webDepot.name, _webDepot.Description, _webDepot.statuse, _webDepot.Manfi);
                    cls.Save();
                }
                _Depot = CLSDepot.GetAll();
            }
            catch (Exception ex)
            {
            }
        }
        #endregion

        #region Public_Properties
        /// <summary>
        /// Lazy read: an empty cache is filled from local storage on first access, without
        /// contacting the server. A null assigned through the setter is first turned into an empty
        /// list, so the getter never returns null.
        /// </summary>
        public static List<CLSCus> Customers
        {
            get
            {
                if (_Customers == null)
                    _Customers = new List<CLSCus>();

                if (_Customers.Count > 0)
                    return _Customers;

                _Customers = CLSCus.GetAll();
                return _Customers;
            }
            set { _Customers = value; }
        }
        /// <summary>
        /// Uses the same lazy pattern as Customers, reading ClsPRDAnbarRelation.GetAll only while
        /// the cache is empty.
        /// </summary>
        public static List<ClsPRDAnbarRelation> PRDAnbarRelation
        {
            get
            {
                if (_PRDAnbarRelation == null)
                    _PRDAnbarRelation = new List<ClsPRDAnbarRelation>();

                if (_PRDAnbarRelation.Count > 0)
                    return _PRDAnbarRelation;

                _PRDAnbarRelation = ClsPRDAnbarRelation.GetAll();
                return _PRDAnbarRelation;
            }
            set { _PRDAnbarRelation = value; }
        }
        /// <summary>
        /// Uses the same lazy pattern as Customers; the settings worker also replaces this cache
        /// after each sync.
        /// </summary>
        public static List<CLSSetting> Settings
        {
            get
            {
                if (_Settings == null)
                    _Settings = new List<CLSSetting>();

                if (_Settings.Count > 0)
                    return _Settings;

                _Settings = CLSSetting.GetAll();
                return _Settings;
            }
            set { _Settings = value; }
        }
        /// <summary>
        /// Reads local storage on every access. When that is empty, it starts a background server
        /// reload and returns the empty list at once, so the caller sees titles only on a later
        /// read.
        /// </summary>
        public static List<CLSCUSTitle> Customers_Title
        {
            get
            {
                _Customer_Title = CLSCUSTitle.GetAll();
                if (_Customer_Title.Count() <= 0)
                    ReloadCustomer_Title();
                return _Customer_Title;
            }
            set { _Customer_Title = value; }
        }

        /// <summary>
        /// Uses the same lazy pattern as Customers, with no server call when both the cache and
        /// local storage are empty.
        /// </summary>
        public static List<CLSCusGroup> Customer_Groups
        {
            get
            {
                if (_Customer_Groups == null)
                    _Customer_Groups = new List<CLSCusGroup>();

                if (_Customer_Groups.Count > 0)
                    return _Customer_Groups;

                _Customer_Groups = CLSCusGroup.GetAll();
                return _Customer_Groups;
            }
            set { _Customer_Groups = value; }
        }

        /// <summary>
        /// Uses the same lazy pattern as Customers; after each product or warehouse sync, the
        /// loaders replace this cache with fresh rows.
        /// </summary>
        public static List<CLSProducts> Products
        {
            get
            {
                if (_Products == null)
                    _Products = new List<CLSProducts>();

                if (_Products.Count() > 0)
                    return _Products;

                _Products = CLSProducts.GetAll();
                return _Products;
            }
            set { _Products = value; }
        }

        /// <summary>
        /// Reads local storage on every access. An empty result starts Reload_Product_Vahed and
        /// returns the empty list without waiting.
        /// </summary>
        public static List<CLSPRDVahed> Product_Vahed
        {
            get
            {
                _Product_Vahed = CLSPRDVahed.GetAll();
                if (_Product_Vahed.Count <= 0)
                    Reload_Product_Vahed();
                return _Product_Vahed;
            }
            set { _Product_Vahed = value; }
        }

        /// <summary>
        /// Reads local storage on every access, which also fills the cache that
        /// Reload_Product_Groups_Private checks. An empty result starts a server reload and returns
        /// the empty list at once.
        /// </summary>
        public static List<CLSPrdGroup> Product_Groups
        {
            get
            {
                _Product_Group = CLSPrdGroup.GetAll();
                if (_Product_Group.Count <= 0)
                    Reload_Product_Groups();
                return _Product_Group;
            }
            set { _Product_Group = value; }
        }

        /// <summary>
        /// Does not read local storage itself. An empty cache starts Reload_Depot, and the depot
        /// worker fills the cache in the background, so the first reads can return an empty list.
        /// </summary>
        public static List<CLSDepot> Depot
        {
            get
            {
                if (_Depot == null)
                    _Depot = new List<CLSDepot>();

                if (_Depot.Count <= 0)
                    Reload_Depot();

                return _Depot;
            }
            set { _Depot = value; }
        }

        /// <summary>
        /// Returns the list assigned through the setter, replacing null with an empty list; it
        /// never loads from storage or the server.
        /// </summary>
        public static List<CLSPishFactor> PishFactor
        {
            get { if (_PishFactor == null) _PishFactor = new List<CLSPishFactor>(); return _PishFactor; }
            set { _PishFactor = value; }
        }
        #endregion
        #endregion
    }
}
