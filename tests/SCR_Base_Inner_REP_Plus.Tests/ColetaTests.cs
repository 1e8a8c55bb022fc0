/*
 * Checks both record layouts, pre-5 and 5.x firmware: a CCM sent to a simulated clock returns only
 * the type 3 records inside the requested NSR and date limits, each rewritten in one common
 * layout.
 */
using System;
using Xunit;

namespace SCR_Base_Inner_REP_Plus.Lorvatec.Base.Tests
{
    /// <summary>
    /// CCM: só as marcações (tipo 3) dentro dos limites de NSR e de data voltam, nos dois leiautes
    /// de registro; a data final vale o dia inteiro.
    /// </summary>
    public class ColetaTests
    {
        private const string Ip = "127.0.0.2";
        private const string Serie = "00014003750000001";

        [Theory]
        [InlineData("4.10")]
        [InlineData("5.01")]
        public void CCM_DevolveSoAsMarcacoesDentroDosLimites(string firmware)
        {
            bool v5 = firmware.StartsWith("5");
            // From firmware 5 on, the date has seconds and is followed by -0300 and an 11-digit
            // number; before 5 it is ddMMyyyyHHmm with a 12-digit number.
            Func<int, int, DateTime, string> registro = (nsr, tipo, data) => v5
                ? $"{nsr:000000000}{tipo}{data:yyyy-MM-ddTHH:mm:ss}-030012345678901"
                : $"{nsr:000000000}{tipo}{data:ddMMyyyyHHmm}012345678901";
            using (var servico = new ServicoInstalado())
            {
                servico.Cadastrar(Ip, Serie, firmware,
                    registro(1, 3, new DateTime(2026, 12, 1, 8, 0, 0)),
                    registro(2, 4, new DateTime(2026, 12, 2, 8, 0, 0)),
                    registro(3, 3, new DateTime(2026, 12, 5, 8, 0, 0)),
                    registro(4, 3, new DateTime(2026, 12, 20, 8, 0, 0)),
                    registro(5, 3, new DateTime(2026, 12, 6, 9, 30, 0)),
                    registro(6, 3, new DateTime(2026, 12, 7, 8, 0, 0)));
                // NSR 2 to 5, days 1 to 6. NSR 1 and 6 are out of range, 2 is type 4 and 4 falls
                // on day 20, which leaves 3 and 5. NSR 5, at 09:30 on day 6, is kept because the
                // end date covers the whole day.
                string ccm = servico.Enviar(Serie, "CCM", "20261201100000", $"{Serie}|2|5|01122026|06122026");
                servico.Iniciar();

                string pessoa = v5 ? "12345678901" : "012345678901";
                // The expected lines use the older date layout with seconds dropped, whatever the
                // firmware.
                Assert.Equal(new[]
                {
                    $"{Serie}|3|3|0000000033051220260800{pessoa}",
                    $"{Serie}|5|3|0000000053061220260930{pessoa}"
                }, servico.Resposta(ccm));
            }
        }
    }
}
