/*
 * Builds a throwaway installation for end-to-end tests and talks to the service only through
 * files. The built output is copied into a unique temporary folder and driven through servico.sh
 * as a separate process. Tests write .env files into Dados/Envio and wait for the matching .ret
 * file in Dados/Retorno. Simulated clocks live under reps/<ip>/ inside the install folder.
 * Commands must be queued before Iniciar, and Dispose stops the service only when this instance
 * started it, then deletes the whole folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;

namespace SCR_Base_Inner_REP_Plus.Lorvatec.Base.Tests
{
    /// <summary>
    /// Uma cópia da pasta de instalação (out/Bases/INNER) numa pasta temporária, com Dados/Envio e
    /// Dados/Retorno dois níveis acima, instalada, iniciada e parada pelo servico.sh como o README
    /// manda. O serviço roda como processo próprio: sob o dotnet test, Application.ExecutablePath
    /// seria o test host.
    /// </summary>
    public sealed class ServicoInstalado : IDisposable
    {
        /// <summary>
        /// All-zero serial under which this class sends its own REP and CLI files, apart from the
        /// clock serials tests pass.
        /// </summary>
        public const string Gerente = "00000000000000000";
        /// <summary>
        /// Resolved once, by walking up from the test binaries to the folder that holds servico.sh.
        /// </summary>
        public static readonly string Raiz = AcharRaiz();

        /// <summary>
        /// A new GUID per instance gives every test its own install folder.
        /// </summary>
        public readonly string Base = Path.Combine(Path.GetTempPath(), "scr-teste-" + Guid.NewGuid().ToString("N"));
        public string PastaExe => Path.Combine(Base, "Bases", "INNER");
        public string Envio => Path.Combine(Base, "Dados", "Envio");
        public string Retorno => Path.Combine(Base, "Dados", "Retorno");
        public string Logs => Path.Combine(PastaExe, "logs");

        private bool iniciado;
        private int ciclos;

        public ServicoInstalado(bool instalar = true)
        {
            Directory.CreateDirectory(PastaExe);
            // Lock files in the build output are skipped; the stop test checks that the service's
            // lock file is absent.
            foreach (string arquivo in Directory.GetFiles(Path.Combine(Raiz, "out", "Bases", "INNER")).Where(a => !a.EndsWith(".lock")))
                File.Copy(arquivo, Path.Combine(PastaExe, Path.GetFileName(arquivo)));

            // Installer tests pass false and run Executar("instalar") themselves, so they can
            // inspect its outcome.
            if (instalar)
                Assert0(Executar("instalar"), "instalar");
            // A single connection attempt with no wait keeps an unreachable clock from stalling a
            // test. This edits the copied config.xml, which must already contain both elements.
            Configurar("tentativasDeConexao", "1");
            Configurar("tempoEntreTentativas", "0");
        }

        /// <summary>
        /// Inicia o serviço; o primeiro ciclo recebe um CLI que baixa a pausa entre ciclos para 1 s.
        /// </summary>
        public void Iniciar()
        {
            // Queued before start, so the file is already waiting on the first cycle.
            Enviar(Gerente, "CLI", "20000101000000", "0|1");
            Assert0(Executar("iniciar"), "iniciar");
            iniciado = true;
        }

        public void Parar()
        {
            iniciado = false;
            Assert0(Executar("parar"), "parar");
        }

        public int Executar(string acao)
        {
            // Both paths are quoted because they sit under the temp directory.
            var info = new ProcessStartInfo("bash", $"\"{Path.Combine(Raiz, "servico.sh")}\" {acao} \"{PastaExe}\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            using (Process processo = Process.Start(info))
            {
                // Each stream is read to its end before waiting for exit, so the script's output
                // does not stay unread in the pipes.
                processo.StandardOutput.ReadToEnd();
                processo.StandardError.ReadToEnd();
                processo.WaitForExit();
                return processo.ExitCode;
            }
        }

        public void Configurar(string chave, string valor)
        {
            string config = Path.Combine(PastaExe, "config.xml");
            XDocument doc = XDocument.Load(config);
            // Element returns null for an unknown key, so a misspelt setting fails here with a
            // null reference.
            doc.Root.Element(chave).Value = valor;
            doc.Save(config);
        }

        /// <summary>
        /// Monta um relógio simulado em reps/&lt;ip&gt;/, na porta 51000 do REP, com a memória de
        /// registros dada.
        /// </summary>
        public void Relogio(string ip, string numSerie, string firmware, params string[] afd)
        {
            string pasta = Path.Combine(PastaExe, "reps", ip);
            Directory.CreateDirectory(pasta);
            File.WriteAllLines(Path.Combine(pasta, "rep.txt"), new[]
            {
                "numSerie=" + numSerie, "versaoFirmware=" + firmware, "modeloBiometrico=Nitgen", "statusRep=1", "statusPapel=5", "porta=51000"
            });
            File.WriteAllLines(Path.Combine(pasta, "afd.txt"), afd);
        }

        /// <summary>
        /// Monta o relógio simulado e envia o REP que o cadastra antes dos comandos do teste.
        /// </summary>
        public void Cadastrar(string ip, string numSerie, string firmware, params string[] afd)
        {
            Relogio(ip, numSerie, firmware, afd);
            // Sent under the all-zero serial with a timestamp earlier than any the tests use for
            // their own commands.
            Enviar(Gerente, "REP", "20000101000001", LinhaRep(numSerie, ip, firmware));
        }

        public string LerRelogio(string ip, string arquivo)
        {
            string caminho = Path.Combine(PastaExe, "reps", ip, arquivo);
            return File.Exists(caminho) ? File.ReadAllText(caminho) : "";
        }

        public static string LinhaRep(string numSerie, string ip, string firmware)
        {
            return $"{numSerie}|{ip}|51000|12345678901|S|Inner|{firmware}|admin|senha";
        }

        /// <summary>
        /// Grava Dados/Envio/INNER_&lt;serial&gt;_&lt;comando&gt;_&lt;dataHora&gt;_0001.env e devolve o nome.
        /// </summary>
        public string Enviar(string numSerie, string comando, string dataHora, params string[] linhas)
        {
            // The counter is fixed at 0001, so callers keep names unique by giving each file a
            // different timestamp.
            string nome = $"INNER_{numSerie}_{comando}_{dataHora}_0001";
            File.WriteAllLines(Path.Combine(Envio, nome + ".env"), linhas);
            return nome;
        }

        public bool Pendente(string nome)
        {
            // True while the file is still waiting in Envio.
            return File.Exists(Path.Combine(Envio, nome + ".env"));
        }

        public string[] Resposta(string nome, int segundos = 60)
        {
            string arquivo = Path.Combine(Retorno, nome + ".ret");
            // Polls every 100 ms, so the default of 60 seconds means up to 600 checks.
            for (int i = 0; i < segundos * 10 && !File.Exists(arquivo); i++)
                Thread.Sleep(100);
            if (!File.Exists(arquivo))
                throw new TimeoutException($"Sem resposta para {nome}. Log:\n{LerLog()}");
            return File.ReadAllLines(arquivo);
        }

        /// <summary>
        /// Espera um ciclo inteiro do serviço depois dos comandos já respondidos.
        /// </summary>
        public void AguardarCiclo()
        {
            // Uses a far-future timestamp plus a rising two-digit counter (01, 02, ...), so each
            // probe name is unique within an instance. Getting its reply marks one more cycle
            // completed.
            Resposta(Enviar(Gerente, "CLI", $"299912312359{++ciclos:00}", "0|1"));
        }

        public string LerLog()
        {
            return Directory.Exists(Logs) ? string.Join("\n", Directory.GetFiles(Logs).Select(ArquivoCompartilhado)) : "";
        }

        private static string ArquivoCompartilhado(string caminho)
        {
            // FileShare.ReadWrite lets logs still open for writing by the running service be read.
            using (var leitor = new StreamReader(new FileStream(caminho, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                return leitor.ReadToEnd();
        }

        public static string VersaoBase()
        {
            // GetAssemblyName reads the version from the file's metadata without loading the
            // executable into the test process.
            return AssemblyName.GetAssemblyName(Path.Combine(Raiz, "out", "Bases", "INNER", "SCR_Base_Inner_REP_Plus.exe")).Version.ToString();
        }

        private static void Assert0(int codigo, string acao)
        {
            if (codigo != 0)
                throw new InvalidOperationException($"servico.sh {acao} terminou com {codigo}");
        }

        private static string AcharRaiz()
        {
            string pasta = AppDomain.CurrentDomain.BaseDirectory;
            // Walks up one folder at a time. TrimEnd('/') removes BaseDirectory's trailing slash;
            // without it, GetDirectoryName would only drop that slash and return the same folder.
            while (!File.Exists(Path.Combine(pasta, "servico.sh")))
                pasta = Path.GetDirectoryName(pasta.TrimEnd('/'));
            return pasta;
        }

        public void Dispose()
        {
            // Skipped when Iniciar never ran or Parar already cleared the flag.
            if (iniciado)
                Parar();
            // An IOException during deletion is ignored, so leftover files do not turn cleanup
            // into a test failure.
            try { Directory.Delete(Base, true); } catch (IOException) { }
        }
    }
}
