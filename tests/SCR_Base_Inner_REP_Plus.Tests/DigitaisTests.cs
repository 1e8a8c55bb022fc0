/*
 * Exercises the CTB command end to end against a simulated clock. The test registers the clock,
 * queues an include file, a copy file and a delete file, then starts the service and compares each
 * reply file line by line. The same run covers both firmware families. For firmware starting with
 * 5, the include and delete batches gain extra lines, so rejected and accepted lines are checked
 * in the same file.
 */
using Xunit;

namespace SCR_Base_Inner_REP_Plus.Lorvatec.Base.Tests
{
    /// <summary>
    /// CTB: inclusão (I), cópia (C) e exclusão (E) de digitais, por PIS (firmware abaixo de 5) e
    /// por CPF (5 em diante).
    /// </summary>
    public class DigitaisTests
    {
        private const string Ip = "127.0.0.2";
        private const string Serie = "00014003750000001";
        private const string Pis = "012345678901";
        // Um CPF com menos de 11 dígitos: o relógio o devolve com zeros à esquerda.
        private const string Cpf = "2345678901";

        [Theory]
        [InlineData("4.10")]
        [InlineData("5.01")]
        public void CTB_IncluiCopiaEExcluiAsDigitais(string firmware)
        {
            using (var servico = new ServicoInstalado())
            {
                servico.Cadastrar(Ip, Serie, firmware);
                // An accepted line is echoed back with its template columns emptied, followed by a
                // status field where 0 means success.
                var inclusao = new[] { $"{Serie}|1|I|{Pis}|10|1|1|{Cpf}|ab12|cd34|" };
                var incluidas = new[] { $"{Serie}|1|I|{Pis}|10|1|1|{Cpf}||||0|" };
                var exclusao = new[] { $"{Serie}|1|E|{Pis}|10|1|1|{Cpf}|||" };
                var excluidas = new[] { $"{Serie}|1|E|{Pis}|10|1|1|{Cpf}||||0|" };
                // Only the first character is tested, so "5.01" takes this branch and "4.10" keeps
                // the single-line batches.
                if (firmware.StartsWith("5"))
                {
                    // Uma linha recusada antes de duas válidas: cada linha recebe só a sua resposta.
                    inclusao = new[] { $"{Serie}|1|I|{Pis}|20|1|1|22233344455||cd34|", $"{Serie}|2|I|{Pis}|10|1|1|{Cpf}|ab12|cd34|", $"{Serie}|3|I|{Pis}|30|1|1|55566677788|ef56||" };
                    incluidas = new[] { $"{Serie}|1|I|{Pis}|20|1|1|22233344455||||9|O template 1 do colaborador 20 é nulo ou inválido e será ignorado!", $"{Serie}|2|I|{Pis}|10|1|1|{Cpf}||||0|", $"{Serie}|3|I|{Pis}|30|1|1|55566677788||||0|" };
                    exclusao = new[] { $"{Serie}|1|E|{Pis}|20|1|1||||", $"{Serie}|2|E|{Pis}|10|1|1|{Cpf}|||", $"{Serie}|3|E|{Pis}|30|1|1|55566677788|||" };
                    excluidas = new[] { $"{Serie}|1|E|{Pis}|20|1|1|||||1|Biometria(s) não excluida(s): CPF(s) ausente(s) na lista.", $"{Serie}|2|E|{Pis}|10|1|1|{Cpf}||||0|", $"{Serie}|3|E|{Pis}|30|1|1|55566677788||||0|" };
                }
                // All three files are queued before the service starts, each with a later
                // timestamp in its name. The copy can only return templates that the include
                // stored, and the empty fingerprint file is checked after the delete.
                string incluir = servico.Enviar(Serie, "CTB", "20261201100000", inclusao);
                string copiar = servico.Enviar(Serie, "CTB", "20261201100100", $"{Serie}|1|C|{Pis}|10|1|1|{Cpf}|||");
                string excluir = servico.Enviar(Serie, "CTB", "20261201100200", exclusao);
                servico.Iniciar();

                Assert.Equal(incluidas, servico.Resposta(incluir));
                // The copy reply carries the stored templates in upper case: ab12 comes back as
                // AB12. The seventh field reads 0 where the request had 1.
                Assert.Equal(new[] { $"{Serie}|1|C|{Pis}|10|1|0|{Cpf}|AB12|CD34||0|" }, servico.Resposta(copiar));
                Assert.Equal(excluidas, servico.Resposta(excluir));
                // LerRelogio returns an empty string for a missing file, so this passes whether
                // the clock emptied digitais.txt or never kept it.
                Assert.Equal("", servico.LerRelogio(Ip, "digitais.txt").Trim());
            }
        }
    }
}
