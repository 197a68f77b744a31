/*
 * Points the KNmComli client at the application server named by the first two arguments and logs
 * in with the third. Only when the login code is 0 does it print the server's date and run the SQL
 * given as the fourth argument. Server faults arrive as COMException and are printed. With fewer
 * than four arguments an IndexOutOfRangeException is thrown, and the catch does not handle it.
 */
using KNmComliBD;
using System;
using System.Runtime.InteropServices;
namespace KNmComliBD.Ejemplo
{
    public class Program
    {
        public static void Main(string[] args)
        {
            using (KNmComli comli = new KNmComli())
            {
                try
                {
                    comli.Set_Appserver(args[0], args[1]);
                    object datos;
                    string error;
                    int codigo = comli.ProgramLogin(new object[] { args[2] }, out datos, out error);
                    // datos may be an array or a single value, so a lone value is wrapped before
                    // joining.
                    Console.WriteLine("ProgramLogin: " + codigo + " " + string.Join(" ", datos as object[] ?? new object[] { datos }) + error);
                    if (codigo != 0)
                    {
                        return;
                    }
                    Console.WriteLine("BuscarFechaServidor: " + comli.BuscarFechaServidor());
                    codigo = comli.EjecutarSQL(new object[] { args[3] }, out datos, out error);
                    Console.WriteLine("EjecutarSQL: " + codigo + " " + string.Join(" ", datos as object[] ?? new object[] { datos }) + error);
                }
                catch (COMException ex)
                {
                    Console.WriteLine(ex.Message);
                }
            }
        }
    }
}
