// Stand-in for the Android host: the driver, the start command's entry point.
namespace Android
{
    static class Driver
    {
        static int Main(string[] args) => 0;
    }
}
