// Runs the stand-in for the Dortador game server (not the real server) on 127.0.0.1:PORT:
//   dotnet run --project stubs/DortadorServer -- PORT
// until killed, Ctrl-C, or the end of standard input (when standard input is not /dev/null).
using System;
using System.IO;
using System.Threading;

namespace DortadorServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 8090;
            if (args.Length > 0 && !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("usage: DortadorServer PORT");
                return 2;
            }
            ManualResetEvent done = new ManualResetEvent(false);
            using (Server server = new Server(port))
            {
                server.Log = TextWriter.Synchronized(Console.Out);
                server.Start();
                Console.WriteLine("Dortador server stand-in on http://127.0.0.1:" + port + "/");
                Console.CancelKeyPress += delegate(object sender, ConsoleCancelEventArgs e)
                {
                    e.Cancel = true;
                    done.Set();
                };
                AppDomain.CurrentDomain.ProcessExit += delegate
                {
                    done.Set();
                };
                if (!StandardInputIsNull())
                {
                    Thread reader = new Thread(delegate()
                    {
                        try
                        {
                            while (Console.In.ReadLine() != null)
                            {
                            }
                        }
                        catch (Exception)
                        {
                        }
                        done.Set();
                    });
                    reader.IsBackground = true;
                    reader.Start();
                }
                done.WaitOne();
            }
            return 0;
        }

        // A process started in the background often has /dev/null as standard input: its end then says nothing.
        static bool StandardInputIsNull()
        {
            try
            {
                FileSystemInfo target = new FileInfo("/proc/self/fd/0").ResolveLinkTarget(false);
                return target != null && target.FullName == "/dev/null";
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
