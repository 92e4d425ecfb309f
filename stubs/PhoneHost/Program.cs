// Stand-in for the phone's shell: the start command. Reads commands, one a line, from standard input.
using System;

namespace PhoneHost
{
    public static class Program
    {
        public static void Main()
        {
            Phone phone = Phone.Start(Console.Out, false);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (line.Trim().Length == 0)
                {
                    continue;
                }
                try
                {
                    phone.Run(line);
                }
                catch (Exception e)
                {
                    Console.WriteLine("Error: " + (e.InnerException ?? e).Message);
                }
            }
        }
    }
}
