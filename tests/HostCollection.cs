using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;

namespace Tests
{
    // Tests that use the phone host (Application, PhoneHost, Window, dispatcher: static state) or the stand-in servers run one at a time.
    [CollectionDefinition("Host", DisableParallelization = true)]
    public class HostCollection { }

    // A test that runs on the phone's one UI thread. The game's graphics device belongs to the thread that launched it, and
    // xunit would otherwise run each test on whichever pool thread is free.
    [XunitTestCaseDiscoverer("Tests.HostFactDiscoverer", "Tests")]
    public sealed class HostFactAttribute : FactAttribute { }

    public sealed class HostFactDiscoverer : FactDiscoverer
    {
        public HostFactDiscoverer(IMessageSink sink) : base(sink) { }

        protected override IXunitTestCase CreateTestCase(ITestFrameworkDiscoveryOptions options, ITestMethod method, IAttributeInfo attribute) =>
            new HostTestCase(DiagnosticMessageSink, options.MethodDisplayOrDefault(), options.MethodDisplayOptionsOrDefault(), method);
    }

    // A theory whose data rows each run as such a test.
    [XunitTestCaseDiscoverer("Tests.HostTheoryDiscoverer", "Tests")]
    public sealed class HostTheoryAttribute : TheoryAttribute { }

    public sealed class HostTheoryDiscoverer : TheoryDiscoverer
    {
        public HostTheoryDiscoverer(IMessageSink sink) : base(sink) { }

        protected override IEnumerable<IXunitTestCase> CreateTestCasesForDataRow(ITestFrameworkDiscoveryOptions options, ITestMethod method,
            IAttributeInfo attribute, object[] row)
        {
            yield return new HostTestCase(DiagnosticMessageSink, options.MethodDisplayOrDefault(), options.MethodDisplayOptionsOrDefault(), method, row);
        }
    }

    public sealed class HostTestCase : XunitTestCase
    {
        static readonly BlockingCollection<Action> _work = StartThread();

        [Obsolete("Called by the de-serializer", true)]
        public HostTestCase() { }

        public HostTestCase(IMessageSink sink, TestMethodDisplay display, TestMethodDisplayOptions options, ITestMethod method,
            object[] arguments = null) : base(sink, display, options, method, arguments) { }

        static BlockingCollection<Action> StartThread()
        {
            var work = new BlockingCollection<Action>();
            new Thread(() => { foreach (var action in work.GetConsumingEnumerable()) action(); }) { IsBackground = true, Name = "UI" }.Start();
            return work;
        }

        // A test method that returns no task runs to its end before xunit's first await yields, so all of it runs on the UI thread.
        public override Task<RunSummary> RunAsync(IMessageSink sink, IMessageBus bus, object[] arguments, ExceptionAggregator aggregator,
            CancellationTokenSource cancellation)
        {
            var done = new TaskCompletionSource<RunSummary>();
            _work.Add(() =>
            {
                try { done.SetResult(base.RunAsync(sink, bus, arguments, aggregator, cancellation).GetAwaiter().GetResult()); }
                catch (Exception e) { done.SetException(e); }
            });
            return done.Task;
        }
    }
}
