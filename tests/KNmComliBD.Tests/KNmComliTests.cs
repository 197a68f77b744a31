/*
 * Runs the KNmComli client against a live, in-process ServidorKNmComli host over net.tcp. It
 * checks each call's results and how the client copes when the host restarts, when a session has
 * no login and after Dispose. xUnit builds a new instance per test, so each test gets its own
 * port, host and client, already logged in as "ana"; Dispose tears them down afterwards.
 * ReiniciarServidor aborts and recreates the host, discarding the server's per-session state.
 * EstadoSesion reads that state back through Generic.
 */
using KNmComliWCF;
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Threading;
using Xunit;
namespace KNmComliBD.Tests
{
    public class KNmComliTests : IDisposable
    {
        private const string SesionPerdida = "La sesión no ha ingresado, debe ingresar nuevamente";
        /// <summary>
        /// Shared by all instances, and Interlocked.Increment gives each instance the next value,
        /// so the first port is 18601, then 18602, and no two instances ask for the same address.
        /// </summary>
        private static int ultimoPuerto = 18600;
        private string hostPuerto = "localhost:" + Interlocked.Increment(ref ultimoPuerto);
        private ServiceHost host;
        private KNmComli comli = new KNmComli();
        public KNmComliTests()
        {
            this.host = ServidorKNmComli.CrearHost(this.hostPuerto, "KNmComliWCF");
            this.Conectar("ana");
        }
        /// <summary>
        /// The client is closed first, then the host. Dispose_CierraElCanal already disposes the
        /// client, so a second Dispose of it must not throw.
        /// </summary>
        public void Dispose()
        {
            this.comli.Dispose();
            this.host.Close();
        }
        private int Conectar(string usuario)
        {
            this.comli.Set_Appserver(this.hostPuerto, "KNmComliWCF");
            object datos;
            string error;
            return this.comli.ProgramLogin(new object[] { usuario }, out datos, out error);
        }
        /// <summary>
        /// Abort drops the listener and its sessions at once. The new host on the same address has
        /// no sessions, so the client's next call reaches a server instance where nobody has logged
        /// in.
        /// </summary>
        private void ReiniciarServidor()
        {
            this.host.Abort();
            this.host = ServidorKNmComli.CrearHost(this.hostPuerto, "KNmComliWCF");
        }
        /// <summary>
        /// Generic's first three output items are the session's user, company and comma-joined
        /// exits; the input only fills the fourth.
        /// </summary>
        private object[] EstadoSesion()
        {
            object datos;
            this.comli.Generic(new object[] { "estado" }, out datos);
            return (object[])datos;
        }
        [Fact]
        public void Set_Appserver_ConectaAlServicioDelServidor()
        {
            // Port 18599 lies below the ports the counter hands out (18601 upward), so this host
            // cannot clash with the fixture's.
            ServiceHost otro = ServidorKNmComli.CrearHost("localhost:18599", "OtroServicio");
            using (KNmComli cliente = new KNmComli())
            {
                cliente.Set_Appserver("localhost:18599", "OtroServicio");
                object datos;
                string error;
                Assert.Equal(0, cliente.ProgramLogin(new object[] { "luis" }, out datos, out error));
            }
            otro.Close();
        }
        [Fact]
        public void ProgramLogin_DevuelveCodigoDatosYError()
        {
            object datos;
            string error;
            Assert.Equal(0, this.comli.ProgramLogin(new object[] { "luis" }, out datos, out error));
            Assert.Equal(new object[] { "Bienvenido luis" }, datos);
            Assert.Equal("", error);
        }
        [Fact]
        public void ProgramLogin_RechazoYFallaDeComunicacion()
        {
            object datos;
            string error;
            Assert.Equal(1, this.comli.ProgramLogin(new object[] { "" }, out datos, out error));
            Assert.Equal("Usuario vacío: ingreso rechazado", error);
            // The rejected login returned before assigning the user, so the server still holds
            // "ana". After the restart, the test expects code 0 with datos 0 and a timeout message
            // instead of the welcome text.
            this.ReiniciarServidor();
            Assert.Equal(0, this.comli.ProgramLogin(new object[] { "ana" }, out datos, out error));
            Assert.Equal(0, datos);
            Assert.Equal("The operation has timed out.", error);
        }
        [Fact]
        public void AppServer_LeeDatasetsRemotos()
        {
            object dueno = "dueño";
            Assert.Equal("Clientes:dueño", this.comli.AS_GetParams("Clientes", ref dueno));
            object parametros = "5";
            int registros;
            // No delta is stored under "Clientes" in this session, so the result is null with
            // RecsOut 0. The scalar "5" reaches the server as a one-item array, giving OwnerData
            // "sel(5)".
            Assert.Null(this.comli.AS_GetRecords("Clientes", -1, out registros, 0, "sel", ref parametros, ref dueno));
            Assert.Equal(0, registros);
            Assert.Equal("sel(5)", dueno);
            Assert.Equal("", parametros);
            parametros = new object[] { "a", "b" };
            this.comli.AS_GetRecords("Clientes", -1, out registros, 0, null, ref parametros, ref dueno);
            Assert.Equal("(a,b)", dueno);
            Assert.Equal("Clientes(x,y)", this.comli.AS_DataRequest("Clientes", new object[] { "x", "y" }));
            Assert.Equal("Clientes:fila", this.comli.AS_RowRequest("Clientes", "fila", 2, ref dueno));
            Assert.Equal(2, dueno);
            Assert.Equal("", this.comli.AS_GetProviderNames());
        }
        [Fact]
        public void AppServer_GuardaCambios()
        {
            byte[] paquete = { 1, 2, 3 };
            object dueno = null;
            int errores;
            // The server returns null and stores the bytes under "Clientes" for this session; the
            // test expects that null to arrive as DBNull.Value.
            Assert.Equal(DBNull.Value, this.comli.AS_ApplyUpdates("Clientes", paquete, 0, out errores, ref dueno));
            Assert.Equal(0, errores);
            object parametros = DBNull.Value;
            int registros;
            Assert.Equal(paquete, this.comli.AS_GetRecords("Clientes", -1, out registros, 0, "", ref parametros, ref dueno));
            Assert.Equal(1, registros);
            Assert.Equal("Clientes", this.comli.AS_GetProviderNames());
            object comando = "x";
            this.comli.AS_Execute("Clientes", "borrar", ref comando, ref dueno);
            Assert.Equal("borrar(x)", comando);
            Assert.Equal("Clientes", dueno);
        }
        [Fact]
        public void Generic_DevuelveCodigoYDatos()
        {
            object datos;
            Assert.Equal(2, this.comli.Generic(new object[] { "a", "b" }, out datos));
            // 2 is the input count. The company is null because AsignaEmpresa was never called,
            // the exits are empty, and the inputs join as "a,b".
            Assert.Equal(new object[] { "ana", null, "", "a,b" }, datos);
        }
        [Fact]
        public void BuscarFechaServidor_DevuelveElRelojDelServidor()
        {
            // The host shares this process's clock, so the five-second window only absorbs call
            // latency.
            Assert.InRange(this.comli.BuscarFechaServidor(), DateTime.Now.AddSeconds(-5), DateTime.Now.AddSeconds(5));
        }
        [Fact]
        public void ActualizarSalidas_RegistraLaSalida()
        {
            this.comli.ActualizarSalidas("NM001");
            this.comli.ActualizarSalidas("NM002");
            Assert.Equal("NM001,NM002", this.EstadoSesion()[2]);
        }
        [Fact]
        public void BuscarPathProgramaArreglo_DevuelveLasRutas()
        {
            object rutas;
            this.comli.BuscarPathProgramaArreglo(new object[] { "NM001", "NM002" }, "-p", "A", "ana", out rutas);
            // Each path is type + "/" + user + "/" + program + ".exe " + parameters, e.g.
            // "A/ana/NM001.exe -p".
            Assert.Equal(new object[] { "A/ana/NM001.exe -p", "A/ana/NM002.exe -p" }, rutas);
        }
        [Fact]
        public void GenerarRMT_DevuelveElCodigo()
        {
            Assert.Equal(3, this.comli.GenerarRMT(new object[] { "a", "b", "c" }));
        }
        [Fact]
        public void AsignaEmpresa_CambiaLaEmpresaDeLaSesion()
        {
            this.comli.AsignaEmpresa(new object[] { "EMP01" });
            Assert.Equal("EMP01", this.EstadoSesion()[1]);
        }
        [Fact]
        public void EjecutarSQL_DevuelveCodigoDatosYError()
        {
            object datos;
            string error;
            // The server strips the seven characters of "SELECT " and evaluates "6*7" with
            // DataTable.Compute, which yields the integer 42.
            Assert.Equal(0, this.comli.EjecutarSQL(new object[] { "SELECT 6*7" }, out datos, out error));
            Assert.Equal(new object[] { 42 }, datos);
            Assert.Equal("", error);
        }
        [Fact]
        public void InicializaServer_RecuperaLaSesionTrasReiniciarElServidor()
        {
            this.ReiniciarServidor();
            object parametros = "1";
            object dueno = null;
            int registros;
            // The restarted host has no logged-in session, yet this call succeeds and the user
            // reads back as "ana". The server sets the user only in ProgramLogin, so the client
            // logged in again by itself.
            this.comli.AS_GetRecords("Clientes", -1, out registros, 0, "sel", ref parametros, ref dueno);
            Assert.Equal("sel(1)", dueno);
            Assert.Equal("ana", this.EstadoSesion()[0]);
        }
        [Fact]
        public void InicializaServer_NoReenviaCambiosNiSQLYRechazaUnNuevoIngresoFallido()
        {
            this.ReiniciarServidor();
            object dueno = null;
            int errores;
            // The update is not retried after a restart: the client throws a COMException naming
            // TimeoutException, and the empty provider list shows the delta never reached the new
            // session.
            Assert.Contains("TimeoutException", Assert.Throws<COMException>(() => this.comli.AS_ApplyUpdates("Clientes", new byte[] { 7 }, 0, out errores, ref dueno)).Message);
            Assert.Equal("", this.comli.AS_GetProviderNames());
            this.ReiniciarServidor();
            object datos;
            string error;
            Assert.Contains("TimeoutException", Assert.Throws<COMException>(() => this.comli.EjecutarSQL(new object[] { "SELECT 1" }, out datos, out error)).Message);
            Assert.Equal("ana", this.EstadoSesion()[0]);
            // The rejected empty login returns 1 but leaves "ana" on the server. After the next
            // restart, the call fails with the rejection text, so the login the client repeats is
            // this latest one, with the empty user.
            Assert.Equal(1, this.Conectar(""));
            this.ReiniciarServidor();
            COMException ex = Assert.Throws<COMException>(() => this.comli.EjecutarSQL(new object[] { "SELECT 1" }, out datos, out error));
            Assert.Equal("Usuario vacío: ingreso rechazado", ex.Message);
        }
        [Fact]
        public void FallasDelServidor_LleganComoCOMExceptionConSuMensaje()
        {
            // Calling Set_Appserver without logging in leaves a session with no user. Every call
            // below then fails on the server's session check before any method-specific handling,
            // such as EjecutarSQL's non-SELECT rejection.
            this.comli.Set_Appserver(this.hostPuerto, "KNmComliWCF");
            object dato = "x";
            object salida;
            string error;
            int numero;
            Action[] llamadas =
            {
                () => this.comli.AS_ApplyUpdates("P", dato, 0, out numero, ref dato),
                () => this.comli.AS_GetRecords("P", -1, out numero, 0, "", ref dato, ref dato),
                () => this.comli.AS_DataRequest("P", new object[] { "x" }),
                () => this.comli.AS_GetProviderNames(),
                () => this.comli.AS_GetParams("P", ref dato),
                () => this.comli.AS_RowRequest("P", dato, 0, ref dato),
                () => this.comli.AS_Execute("P", "", ref dato, ref dato),
                () => this.comli.Generic(new object[] { "x" }, out salida),
                () => this.comli.BuscarFechaServidor(),
                () => this.comli.ActualizarSalidas("NM001"),
                () => this.comli.BuscarPathProgramaArreglo(new object[] { "x" }, "", "", "", out salida),
                () => this.comli.GenerarRMT(new object[] { "x" }),
                () => this.comli.AsignaEmpresa(new object[] { "x" }),
                () => this.comli.EjecutarSQL(new object[] { "x" }, out salida, out error),
            };
            foreach (Action llamada in llamadas)
            {
                Assert.Equal(SesionPerdida, Assert.Throws<COMException>(llamada).Message);
            }
        }
        [Fact]
        public void EntradasDBNull_LleganComoUnItemVacio()
        {
            object parametros = DBNull.Value;
            object dueno = null;
            int registros;
            // DBNull.Value as Params or Data reaches the server as a one-item array whose item
            // joins as empty, hence "sel()"; Generic returning 1 confirms the array length.
            this.comli.AS_GetRecords("Clientes", -1, out registros, 0, "sel", ref parametros, ref dueno);
            Assert.Equal("sel()", dueno);
            Assert.Equal("Clientes()", this.comli.AS_DataRequest("Clientes", DBNull.Value));
            object datos;
            Assert.Equal(1, this.comli.Generic(DBNull.Value, out datos));
            Assert.Equal("", ((object[])datos)[3]);
        }
        [Fact]
        public void Dispose_CierraElCanal()
        {
            this.comli.Dispose();
            Assert.Contains("ObjectDisposedException", Assert.Throws<COMException>(() => this.comli.BuscarFechaServidor()).Message);
        }
    }
}
