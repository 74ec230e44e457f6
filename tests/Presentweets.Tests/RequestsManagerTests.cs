/*
 * Drives RequestsManager on a background thread and checks that results and exceptions reach the
 * right handlers in submission order, and that Stop ends the worker even when nothing is queued.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using CommonUtilities.RequestManager;
using Xunit;

namespace Presentweets.Tests
{
    public class RequestsManagerTests
    {
        private class Request : IRequest
        {
            public Func<object> Work;
            public object Submit() { return Work(); }
        }

        [Fact]
        public void RunsRequestsAndCallsTheirHandlers()
        {
            RequestsManager manager = new RequestsManager();
            List<string> calls = new List<string>();
            // Three handler calls are expected, one per submitted request, so the wait below ends
            // only once every request has been handled.
            CountdownEvent done = new CountdownEvent(3);
            manager.AddSuccessfulRequestEventHandler(typeof(Request), r => { lock (calls) calls.Add("type:" + r.Result); done.Signal(); });
            manager.AddFailedRequestEventHandler(typeof(Request), r => { lock (calls) calls.Add("failed:" + r.Error.Message); done.Signal(); });
            Assert.Throws<ArgumentException>(() => manager.AddSuccessfulRequestEventHandler(typeof(string), r => { }));

            Thread thread = new Thread(manager.Run) { IsBackground = true };
            thread.Start();
            manager.NewRequest(new Request { Work = () => "a" });
            // A per-request handler is given here, and the expected list shows it runs in place of
            // the type's success handler.
            manager.NewRequest(new Request { Work = () => "b" }, r => { lock (calls) calls.Add("own:" + r.Result); done.Signal(); });
            manager.NewRequest(new Request { Work = () => { throw new InvalidOperationException("c"); } });

            // The ten-second timeout keeps a hung worker from blocking the test run.
            Assert.True(done.Wait(10000));
            manager.Stop();
            Assert.True(thread.Join(10000), "Stop ends a worker waiting on an empty queue");
            Assert.Equal(new[] { "type:a", "own:b", "failed:c" }, calls);
        }
    }
}
