/*
 * Tests the manager's own commands and the file queue. Each test queues command files with Enviar
 * before Iniciar, then reads the reply lines by the returned name. AguardarCiclo runs before any
 * check that a command is still pending.
 */
using System.IO;
using Xunit;

namespace SCR_Base_Inner_REP_Plus.Lorvatec.Base.Tests
{
    /// <summary>
    /// CLI e REP, os comandos do próprio gerente (serial 00000000000000000), e a fila de arquivos.
    /// </summary>
    public class ComandosGerenteTests
    {
        private const string Rep1 = "00014003750000001";
        private const string Rep2 = "00014003750000002";

        [Fact]
        public void CLI_ListaOsComandosOuRespondeAVersaoBaseNaLinhaInvalida()
        {
            using (var servico = new ServicoInstalado())
            {
                // The two-field line is valid. The three-field line below gets only the base
                // version and a separator.
                string valido = servico.Enviar(ServicoInstalado.Gerente, "CLI", "20261201100000", "0|5");
                string invalido = servico.Enviar(ServicoInstalado.Gerente, "CLI", "20261201100001", "0|5|9");
                servico.Iniciar();

                // Each reply line starts with a version prefix, stripped here. The nine names, in
                // this order, are the whole expected reply.
                Assert.Equal(new[] { "CLI", "REP", "CFN", "CEM", "CCM", "CDH", "CHV", "CSP", "CTB" },
                    System.Array.ConvertAll(servico.Resposta(valido), l => l.Replace("1.2.0|", "")));
                Assert.Equal(new[] { ServicoInstalado.VersaoBase() + "|" }, servico.Resposta(invalido));
            }
        }

        [Fact]
        public void REP_CadastraORelogioQueRespondeEDescartaOQueNaoResponde()
        {
            using (var servico = new ServicoInstalado())
            {
                // Only Rep1 gets a simulated clock. The second IP has no clock folder, so that
                // clock cannot answer.
                servico.Relogio("127.0.0.2", Rep1, "4.10");
                string rep = servico.Enviar(ServicoInstalado.Gerente, "REP", "20261201100000",
                    ServicoInstalado.LinhaRep(Rep1, "127.0.0.2", "4.10"), ServicoInstalado.LinhaRep(Rep2, "127.0.0.3", "4.10"));
                string cemRep2 = servico.Enviar(Rep2, "CEM", "20261201100001", $"{Rep2}|1|12345678000190|Empresa|Rua A|0");
                servico.Iniciar();

                string[] resposta = servico.Resposta(rep);
                // Rep1 answers with status 0, model, firmware and paper status read from its
                // clock. Rep2 is only required to start with status 1.
                Assert.Equal($"{Rep1}|0||Inner|4.10|COM_PAPEL|757", resposta[0]);
                Assert.StartsWith($"{Rep2}|1|", resposta[1]);

                // After one more cycle, the CEM for the discarded Rep2 is still waiting in the
                // queue.
                servico.AguardarCiclo();
                Assert.True(servico.Pendente(cemRep2));
            }
        }

        [Fact]
        public void Fila_ArquivosRodamPorDataESequenciaEComandoSemRelogioFicaEmEnvio()
        {
            using (var servico = new ServicoInstalado())
            {
                servico.Relogio("127.0.0.2", Rep1, "4.10");
                servico.Relogio("127.0.0.3", Rep2, "4.10");
                // O mais novo é gravado primeiro: a lista dele (só Rep2) é a que fica.
                string novo = servico.Enviar(ServicoInstalado.Gerente, "REP", "20261201100005", ServicoInstalado.LinhaRep(Rep2, "127.0.0.3", "4.10"));
                // Written second but with the earlier timestamp, so it runs first. Rep1 is
                // registered only until the newer REP replaces the list.
                string antigo = servico.Enviar(ServicoInstalado.Gerente, "REP", "20261201100000", ServicoInstalado.LinhaRep(Rep1, "127.0.0.2", "4.10"));
                string cemRep1 = servico.Enviar(Rep1, "CEM", "20261201100010", $"{Rep1}|1|12345678000190|Empresa|Rua A|0");
                string cemRep2 = servico.Enviar(Rep2, "CEM", "20261201100010", $"{Rep2}|1|12345678000190|Empresa|Rua A|0");
                // Um nome sem as partes de um comando fica de fora e não para a fila.
                File.WriteAllText(Path.Combine(servico.Envio, "INNER_nota.env"), "");
                servico.Iniciar();

                Assert.Single(servico.Resposta(antigo));
                Assert.Single(servico.Resposta(novo));
                Assert.Equal(new[] { $"{Rep2}|0|" }, servico.Resposta(cemRep2));
                servico.AguardarCiclo();
                // Rep1 was dropped by the newer REP, so its CEM stays queued with no .ret file.
                // Rep2's CEM, with the same timestamp, was answered.
                Assert.True(servico.Pendente(cemRep1));
                Assert.False(File.Exists(Path.Combine(servico.Retorno, cemRep1 + ".ret")));
            }
        }
    }
}
