// Does the desktop program's part: creates KIgRensavik as a COM caller would and calls it.
// Arguments: host, port, user, then the values to send through Generic.
namespace Client
{
    using System;
    using KIgRensavikBD;

    public static class Program
    {
        public static void Main(string[] args)
        {
            KIgRensavik client = new KIgRensavik();
            client.Set_Appserver(args[0], args[1]);
            object dataOut;
            string error;
            int result = client.ProgramLogin(new object[] { args[2] }, out dataOut, out error);
            Console.WriteLine("ProgramLogin: " + result + " " + error);
            if (result == 0)
            {
                object[] values = new object[args.Length - 3];
                Array.Copy(args, 3, values, 0, values.Length);
                int count = client.Generic(values, out dataOut);
                Console.WriteLine("Generic: " + count + " [" + string.Join(", ", (object[]) dataOut) + "]");
                Console.WriteLine("BuscarFechaServidor: " + client.BuscarFechaServidor());
            }
            client.Dispose();
        }
    }
}
