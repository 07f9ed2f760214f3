using System;
using System.Threading;
using IXRIVAN.DAL;
using Xunit;

namespace IXRIVAN.Tests
{
    [Collection("server")]
    public class VisitTourTests
    {
        readonly ServerFixture _server;

        public VisitTourTests(ServerFixture server) => _server = server;

        [Fact]
        public void A_visit_outcome_is_saved_shown_again_and_reaches_the_server()
        {
            _server.SignInAndSync();
            var screen = App.Start("IXRIVAN.Activities.VisitorTourActivity");
            Assert.Contains("Weekly visit, Sepehr market", screen);
            Assert.Contains("Sepehr Market #", screen);
            Assert.DoesNotContain("Noor wholesale", screen);

            App.Do("tap visitTour_state", "row visitTour_items 0", "check Detail_notFactored", "select Detail_spinner 1",
                "type Detail_VisitorDescription come back on monday", "tap Detail_done");
            screen = App.Do("row visitTour_items 0");
            Assert.Contains("* item 1:", screen);
            Assert.Contains("come back on monday", screen);
            var c = Database.GetRecordCursor("SELECT VisitStatus FROM VisitDetail WHERE VisitId=1 AND HId=4");
            Assert.True(c.MoveToFirst());
            Assert.Equal(3, c.GetInt(0));
            c.Close();

            var end = DateTime.Now.AddSeconds(60);
            while (!_server.Data.Contains("come back on monday") && DateTime.Now < end)
            {
                Cache.SendScripts2Server();
                Thread.Sleep(500);
            }
            Assert.Contains("[VisitorDesc]=N'come back on monday'", _server.Data);
            Assert.Contains("UPDATE [Visit] Set [ST]='2'", _server.Data);
        }
    }
}
