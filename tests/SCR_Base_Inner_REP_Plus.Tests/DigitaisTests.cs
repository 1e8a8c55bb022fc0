using System.Collections.Generic;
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
        private const string Cpf = "12345678901";

        [Theory]
        [InlineData("4.10")]
        [InlineData("5.01")]
        public void CTB_IncluiCopiaEExcluiAsDigitais(string firmware)
        {
            using (var servico = new ServicoInstalado())
            {
                servico.Cadastrar(Ip, Serie, firmware);
                var inclusao = new List<string> { $"{Serie}|1|I|{Pis}|10|1|1|{Cpf}|ab12|cd34|" };
                if (firmware.StartsWith("5"))
                    inclusao.Add($"{Serie}|2|I|{Pis}|20|1|1|{Cpf}||cd34|");
                string incluir = servico.Enviar(Serie, "CTB", "20261201100000", inclusao.ToArray());
                string copiar = servico.Enviar(Serie, "CTB", "20261201100100", $"{Serie}|1|C|{Pis}|10|1|1|{Cpf}|||");
                string excluir = servico.Enviar(Serie, "CTB", "20261201100200", $"{Serie}|1|E|{Pis}|10|1|1|{Cpf}|||");
                servico.Iniciar();

                string[] incluidas = servico.Resposta(incluir);
                Assert.Equal($"{Serie}|1|I|{Pis}|10|1|1|{Cpf}||||0|", incluidas[0]);
                if (firmware.StartsWith("5"))
                    Assert.Equal($"{Serie}|2|I|{Pis}|20|1|1|{Cpf}||||9|O template 1 do colaborador 20 é nulo ou inválido e será ignorado!", incluidas[1]);
                Assert.Equal(new[] { $"{Serie}|1|C|{Pis}|10|1|0|{Cpf}|AB12|CD34||0|" }, servico.Resposta(copiar));
                Assert.Equal(new[] { $"{Serie}|1|E|{Pis}|10|1|1|{Cpf}||||0|" }, servico.Resposta(excluir));
                Assert.Equal("", servico.LerRelogio(Ip, "digitais.txt").Trim());
            }
        }
    }
}
