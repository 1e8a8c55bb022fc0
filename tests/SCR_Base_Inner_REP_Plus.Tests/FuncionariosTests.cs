/*
 * Exercises the CFN employee command against a simulated clock, once with firmware 4.10 keyed by
 * PIS and once with 5.01 keyed by CPF. Each test registers the clock, queues a company file, an
 * include batch and a delete batch, and only then starts the service. It checks the per-line reply
 * codes and what is left in the clock's funcionarios.txt.
 */
using Xunit;

namespace SCR_Base_Inner_REP_Plus.Lorvatec.Base.Tests
{
    /// <summary>
    /// CFN: inclusão e exclusão de empregados, por PIS (firmware abaixo de 5) e por CPF (5 em diante).
    /// </summary>
    public class FuncionariosTests
    {
        private const string Ip = "127.0.0.2";
        private const string Serie = "00014003750000001";

        /// <summary>
        /// Builds one CFN line. The sequence also yields the collaborator code by appending a zero,
        /// so sequence 2 gives code 20, the number quoted in the reply for the line without a CPF.
        /// </summary>
        private static string Linha(string sequencial, string operacao, string pis, string nome, string cpf)
        {
            return $"{Serie}|{sequencial}|{operacao}|{pis}|{nome}|123|456|{sequencial}0||S||||{cpf}";
        }

        [Fact]
        public void CFN_1510_IncluiEExcluiPorPis_DuasLinhasDoMesmoPisFicaAMaiorSequencia()
        {
            using (var servico = new ServicoInstalado())
            {
                servico.Cadastrar(Ip, Serie, "4.10");
                // The CEM company line goes out with a timestamp earlier than the employee files.
                servico.Enviar(Serie, "CEM", "20261201100000", $"{Serie}|1|12345678000190|Empresa|Rua A|0");
                string inclusao = servico.Enviar(Serie, "CFN", "20261201100100",
                    Linha("1", "I", "12345678901", "Ana Antiga", ""),
                    Linha("2", "I", "12345678901", "Ana Nova", ""),
                    Linha("3", "I", "10987654321", "Bruno", ""));
                string exclusao = servico.Enviar(Serie, "CFN", "20261201100200",
                    Linha("1", "E", "10987654321", "Bruno", ""), Linha("2", "E", "", "Sem PIS", ""), Linha("3", "E", "10000000001", "Carla", ""));
                servico.Iniciar();

                // Two lines with the same PIS are both accepted, but only sequence 2 reports the
                // inclusion. The clock then holds the name from that later line, "Ana Nova".
                Assert.Equal(new[]
                {
                    $"{Serie}|1|0|",
                    $"{Serie}|2|0|O funcionário de PIS: 12345678901 foi incluído com sucesso no equipamento.",
                    $"{Serie}|3|0|O funcionário de PIS: 10987654321 foi incluído com sucesso no equipamento."
                }, servico.Resposta(inclusao));
                // Deletes reply with code 1 and a reason on failure. A blank PIS gets reason 9,
                // and a PIS the clock never held (10000000001) gets reason 4.
                Assert.Equal(new[] { $"{Serie}|1|0|", $"{Serie}|2|1|9 - PIS/CPF nulo ou vazio.", $"{Serie}|3|1|4 - Não realizou a operação." },
                    servico.Resposta(exclusao));
                string funcionarios = servico.LerRelogio(Ip, "funcionarios.txt");
                Assert.Contains("12345678901|Ana Nova|", funcionarios);
                Assert.DoesNotContain("Ana Antiga", funcionarios);
                // Bruno, included as sequence 3, must be gone after the delete in sequence 1.
                Assert.DoesNotContain("10987654321", funcionarios);
            }
        }

        [Fact]
        public void CFN_671_IncluiEExcluiPorCpf_LinhaSemCpfRecebe9EnaoEEnviada_CpfCurtoValeComZerosAEsquerda()
        {
            using (var servico = new ServicoInstalado())
            {
                servico.Cadastrar(Ip, Serie, "5.01");
                servico.Enviar(Serie, "CEM", "20261201100000", $"{Serie}|1|12345678000190|Empresa|Rua A|0");
                string inclusao = servico.Enviar(Serie, "CFN", "20261201100100",
                    Linha("1", "I", "12345678901", "Ana", "1122233344"),
                    Linha("2", "I", "10987654321", "Bruno", ""));
                string exclusao = servico.Enviar(Serie, "CFN", "20261201100200",
                    Linha("1", "E", "12345678901", "Ana", "1122233344"),
                    Linha("2", "E", "10000000001", "Carla", "99988877766"));
                servico.Iniciar();

                string[] resposta = servico.Resposta(inclusao);
                // The ten-digit CPF 1122233344 comes back padded with a leading zero as
                // 01122233344.
                Assert.Equal($"{Serie}|1|0|O funcionário de CPF: 01122233344 foi incluído com sucesso no equipamento.", resposta[0]);
                // Under firmware 5, a line with no CPF is answered with status 9 and not sent.
                // Only the start of the message is compared.
                Assert.StartsWith($"{Serie}|2|9|O colaborador 20 não será enviado", resposta[1]);
                // Deleting by a CPF the clock never received gives code 1 with reason 200.
                Assert.Equal(new[] { $"{Serie}|1|0|", $"{Serie}|2|1|200 - CPF não cadastrado." }, servico.Resposta(exclusao));
                // Ana was deleted and Bruno never sent, so the clock's employee file must end
                // empty or absent.
                Assert.Equal("", servico.LerRelogio(Ip, "funcionarios.txt").Trim());
            }
        }
    }
}
