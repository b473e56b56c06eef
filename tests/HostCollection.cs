using Xunit;

namespace Tests
{
    // Tests that use the phone host (Application, PhoneHost, Window, dispatcher: static state) or the stand-in servers run one at a time.
    [CollectionDefinition("Host", DisableParallelization = true)]
    public class HostCollection { }
}
