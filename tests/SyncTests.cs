/*
 * Checks both directions of sync against the shared server fixture: a full download started from
 * the navigation drawer, and the upload of locally saved GPS points, scripts and error logs. Rows
 * counts a local table's rows through a cursor, and WaitFor polls a condition, so each check can
 * wait for background work that finishes after the screen returns. The empty ServerCollection
 * names the "server" collection that every test class joins, so they all get one ServerFixture.
 */
using System;
using System.IO;
using System.Threading;
using IXRIVAN.DAL;
using Xunit;

namespace IXRIVAN.Tests
{
    [Collection("server")]
    public class SyncTests
    {
        readonly ServerFixture _server;

        public SyncTests(ServerFixture server) => _server = server;

        /// <summary>
        /// The table name is joined into the query as given, so it must be a bare table name. The
        /// cursor is closed before the count is returned.
        /// </summary>
        static int Rows(string table)
        {
            var c = Database.GetRecordCursor("SELECT COUNT(*) FROM " + table);
            c.MoveToFirst();
            var n = c.GetInt(0);
            c.Close();
            return n;
        }

        /// <summary>
        /// Evaluates the condition before checking the deadline, so a condition that is already
        /// true returns at once. Otherwise it retries every 250 ms, about 240 times for the default
        /// 60 seconds. It returns false rather than throwing, so the caller's assert can carry a
        /// message.
        /// </summary>
        static bool WaitFor(Func<bool> condition, int seconds = 60)
        {
            var end = DateTime.Now.AddSeconds(seconds);
            while (!condition())
            {
                if (DateTime.Now > end)
                    return false;
                Thread.Sleep(250);
            }
            return true;
        }

        [Fact]
        public void The_update_drawer_fills_every_table_and_the_pictures_folder_showing_progress_then_the_sync_time()
        {
            _server.SignInAndSync();
            // Backdating both last-sync times means the final check, which needs a time after
            // 2001, only passes if the sync writes a new one.
            Info.Settings.CustomersLastSync = Info.Settings.ProductsLastSync = new DateTime(2000, 1, 1);
            App.Start("IXRIVAN.Activities.Main_Activity");
            var screen = App.Do("tap Personell_content_main_image", "tap allImg");
            // Polls at most 400 times, with 0.05 s waits, for both progress figures to reach 100%.
            for (int i = 0; i < 400 && !screen.Contains("اشخاص(100%)  کالا(100%)"); i++)
                screen = App.Do("wait 0.05");
            Assert.Contains("material_drawer_account TextView \"اشخاص(100%)  کالا(100%)\"", screen);
            Assert.True(WaitFor(() => App.Do("wait 0.5").Contains("آخرین بروزرسانی:" + Info.Settings.LastSyncSH)), "no last-sync time");
            Assert.True(Info.Settings.LastSyncM > DateTime.Now.AddMinutes(-1));

            // Each table gets its own 60-second wait, so a slow table does not use up the next
            // table's time.
            foreach (var table in new[] { "User_", "Setting", "CusDetail", "WebCusTitle", "WebCusGroup", "WebPrdGroup2", "webProducts", "WebProducts_anbar_relation2", "WebPrdVahed", "WebDepot", "Web_HesabTree", "Web_SanadDetail_Temporary" })
                Assert.True(WaitFor(() => Rows(table) > 0), table + " stays empty");
            var pictures = Images.ImagePath(galtemex.FileManagement.FileManagment_Parts.Pic_PRD);
            Assert.True(WaitFor(() => Directory.Exists(pictures) && Directory.GetFiles(pictures).Length >= 2), "pictures not downloaded");
            Assert.True(Info.Settings.CustomersLastSync > new DateTime(2001, 1, 1));
        }

        [Fact]
        public void Unsent_gps_points_scripts_and_errors_reach_the_server_and_get_their_server_ids()
        {
            // Only loads login info, with no sign-in or sync, before saving one unsent record of
            // each kind.
            LoginInfo.GetInfo().Wait();
            new ClsGps { Location = "35.125;51.25", UserAccId = 1 }.Save();
            new ClsScript { Script = "UPDATE [Customers] SET [TEL1]=N'1' WHERE [ID]='1'", Description = "upload test script" }.Save();
            new ErrorLog("upload test error", "", "upload test", "Test", "SyncTests").Save();

            // A send already running has read its rows before these were saved, so each is asked again.
            Assert.True(WaitFor(() => { Cache.SendGps2Server(); return ClsGps.GetAll_NotSent2Server().Count == 0; }), "GPS point keeps no server id");
            Assert.True(WaitFor(() => { Cache.SendScripts2Server(); return ClsScript.GetAllNonSent2Server().Count == 0; }), "script keeps no server id");
            // Error logs are checked in the server data, and the next assert requires the sent
            // entry to be gone from the local log.
            Assert.True(WaitFor(() => { Cache.SendErrors2Server(); return _server.Data.Contains("upload test error"); }), "error log not sent");
            Assert.DoesNotContain(ErrorLog.GetAll(), e => e.Except == "upload test error");
            var data = _server.Data;
            Assert.Contains("35.125;51.25", data);
            Assert.Contains("upload test script", data);
            Assert.DoesNotContain("<DepPass>" + LoginInfo.Password + "</DepPass>", data);
        }
    }

    [CollectionDefinition("server")]
    public class ServerCollection : ICollectionFixture<ServerFixture> { }
}
