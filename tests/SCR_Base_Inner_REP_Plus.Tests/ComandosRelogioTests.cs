/*
 * Sends CEM, CDH, CHV and CSP to one simulated clock registered through Cadastrar. Each test
 * checks the reply lines and the text file the clock wrote in its folder.
 */
using System;
using System.Globalization;
using Xunit;

namespace SCR_Base_Inner_REP_Plus.Lorvatec.Base.Tests
{
    /// <summary>
    /// CEM, CDH, CHV e CSP num relógio simulado cadastrado por um REP.
    /// </summary>
    public class ComandosRelogioTests
    {
        private const string Ip = "127.0.0.2";
        private const string Serie = "00014003750000001";

        [Fact]
        public void CEM_GuardaOEmpregador_LinhaComCamposErradosNaoTemResposta()
        {
            using (var servico = new ServicoInstalado())
            {
                servico.Cadastrar(Ip, Serie, "4.10");
                // The second line has only four fields, so the single reply line belongs to the
                // first. The comma inside its address must survive into local.
                string cem = servico.Enviar(Serie, "CEM", "20261201100000",
                    $"{Serie}|1|12345678000190|Empresa Teste|Rua A, 1|0", $"{Serie}|1|12345678000190|Outra");
                servico.Iniciar();

                Assert.Equal(new[] { $"{Serie}|0|" }, servico.Resposta(cem));
                string empregador = servico.LerRelogio(Ip, "empregador.txt");
                Assert.Contains("razaoSocial=Empresa Teste", empregador);
                Assert.Contains("cnpjCpf=12345678000190", empregador);
                Assert.Contains("local=Rua A, 1", empregador);
            }
        }

        [Theory]
        [InlineData("4.10")]
        [InlineData("5.01")]
        public void CDH_AcertaORelogioComOIncrementoEmHoras(string firmware)
        {
            using (var servico = new ServicoInstalado())
            {
                servico.Cadastrar(Ip, Serie, firmware);
                // -180 is expected to leave the clock three hours behind on both firmwares.
                string cdh = servico.Enviar(Serie, "CDH", "20261201100000", $"{Serie}|-180");
                servico.Iniciar();

                Assert.Equal(new[] { $"{Serie}|0|" }, servico.Resposta(cdh));
                DateTime hora = DateTime.ParseExact(servico.LerRelogio(Ip, "relogio.txt").Trim().Replace("dataHora=", ""),
                    "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                // The upper bound is read after the write, so it cannot be exceeded. The lower
                // bound allows two minutes for the run, and truncating the stored time to whole
                // seconds only moves it lower.
                Assert.InRange(hora, DateTime.Now.AddHours(-3).AddMinutes(-2), DateTime.Now.AddHours(-3));
            }
        }

        [Fact]
        public void CHV_GuardaOInicioEOFimDoHorarioDeVerao()
        {
            using (var servico = new ServicoInstalado())
            {
                servico.Cadastrar(Ip, Serie, "4.10");
                // Dates arrive as ddMMyyyy and are expected back as dd/MM/yyyy.
                string chv = servico.Enviar(Serie, "CHV", "20261201100000", $"{Serie}|15102026|20022027");
                servico.Iniciar();

                Assert.Equal(new[] { $"{Serie}|0|" }, servico.Resposta(chv));
                // Removing carriage returns keeps the comparison independent of the platform's
                // line ending.
                Assert.Equal("inicio=15/10/2026\nfim=20/02/2027\n", servico.LerRelogio(Ip, "horarioVerao.txt").Replace("\r", ""));
            }
        }

        [Fact]
        public void CSP_DefineAsTresSenhasComASenhaDoSupervisor()
        {
            using (var servico = new ServicoInstalado())
            {
                servico.Cadastrar(Ip, Serie, "4.10");
                // A single password, 4321, is expected in all three password fields.
                string csp = servico.Enviar(Serie, "CSP", "20261201100000", $"{Serie}|1|4321|12345678901");
                servico.Iniciar();

                Assert.Equal(new[] { $"{Serie}|0|" }, servico.Resposta(csp));
                Assert.Equal("senhaComunicacao=4321\nsenhaPendrive=4321\nsenhaMenuBiometrico=4321\n",
                    servico.LerRelogio(Ip, "senhas.txt").Replace("\r", ""));
            }
        }
    }
}
