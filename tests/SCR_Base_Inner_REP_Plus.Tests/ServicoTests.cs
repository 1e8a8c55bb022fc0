/*
 * Checks the service's life cycle through servico.sh. The installer must create its folders and
 * must fail without the service element. Start and stop must leave no lock file and must log the
 * shutdown. Old log files must be pruned according to the configured retention. Each test builds
 * its own ServicoInstalado, so the runs never share files.
 */
using System;
using System.IO;
using Xunit;

namespace SCR_Base_Inner_REP_Plus.Lorvatec.Base.Tests
{
    /// <summary>
    /// Instalação, início e parada do serviço, e a limpeza dos logs antigos.
    /// </summary>
    public class ServicoTests
    {
        [Fact]
        public void Instalacao_LeProperties_E_CriaTempEKeys()
        {
            // Built without installing, so this test observes the installer's own exit code and
            // folders.
            using (var servico = new ServicoInstalado(instalar: false))
            {
                Assert.Equal(0, servico.Executar("instalar"));
                Assert.True(Directory.Exists(Path.Combine(servico.PastaExe, "temp")));
                Assert.True(Directory.Exists(Path.Combine(servico.PastaExe, "keys")));
            }
            using (var servico = new ServicoInstalado(instalar: false))
            {
                // Sem o elemento service a instalação falha (o installutil do Mono sai com 0).
                File.WriteAllText(Path.Combine(servico.PastaExe, "properties.xml"), "<properties></properties>");
                // The exit code is ignored here; the missing temp folder is what shows the install
                // failed.
                servico.Executar("instalar");
                Assert.False(Directory.Exists(Path.Combine(servico.PastaExe, "temp")));
            }
        }

        [Fact]
        public void Servico_IniciaRespondeEParaComKill()
        {
            using (var servico = new ServicoInstalado())
            {
                servico.Iniciar();
                // One full answered cycle proves the service is running before it is stopped.
                servico.AguardarCiclo();
                servico.Parar();

                Assert.False(File.Exists(Path.Combine(servico.PastaExe, "SCR_Base_Inner_REP_Plus.lock")));
                Assert.Contains("SCR service finalizado!", servico.LerLog());
            }
        }

        [Theory]
        [InlineData("N", "20", 15, true)]
        [InlineData("D", "20", 10, false)]
        public void Logs_ExcluiOsMaisVelhosQueARetencao_ForaDoLimiteUsa7Dias(string severidade, string dias, int idadeDoMaisNovo, bool maisNovoFica)
        {
            using (var servico = new ServicoInstalado())
            {
                servico.Configurar("severidadeLog", severidade);
                servico.Configurar("diasBackupLog", dias);
                Directory.CreateDirectory(servico.Logs);
                string velho = Path.Combine(servico.Logs, "velho.log");
                string novo = Path.Combine(servico.Logs, "novo.log");
                File.WriteAllText(velho, "");
                File.WriteAllText(novo, "");
                // Ages are set through the last write time, in UTC, relative to now.
                File.SetLastWriteTimeUtc(velho, DateTime.UtcNow.AddDays(-30));
                File.SetLastWriteTimeUtc(novo, DateTime.UtcNow.AddDays(-idadeDoMaisNovo));
                servico.Iniciar();
                servico.AguardarCiclo();

                // The exact count in the log message separates the two cases: 1 file removed when
                // the newer log stays, 2 when both go.
                Assert.Contains(maisNovoFica ? "1 arquivo(s) com data expirada excluídos" : "2 arquivo(s) com data expirada excluídos", servico.LerLog());
                Assert.False(File.Exists(velho));
                Assert.Equal(maisNovoFica, File.Exists(novo));
            }
        }
    }
}
