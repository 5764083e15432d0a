// Stand-in for the app's backend service (see ServiceStub.cs): the console program that starts it.
using System;
using System.Threading;

namespace Zalvito.Service.Stub
{
    public static class Program
    {
        /// <summary>
        /// ZalvitoServiceStub PORT [--version X.Y.Z [--min-version A.B.C]]
        /// </summary>
        public static int Main(string[] args)
        {
            int port;
            if (args.Length < 1 || !int.TryParse(args[0], out port))
            {
                Console.WriteLine("用法: ZalvitoServiceStub PORT [--version X.Y.Z [--min-version A.B.C]]");
                return 2;
            }
            string version = args.Length >= 3 && args[1] == "--version" ? args[2] : null;
            string minVersion = args.Length >= 5 && args[3] == "--min-version" ? args[4] : null;
            new ServiceStub(port, AppDomain.CurrentDomain.BaseDirectory, version, minVersion).Start();
            Console.WriteLine("服务已启动: http://127.0.0.1:" + port + "/api");
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
