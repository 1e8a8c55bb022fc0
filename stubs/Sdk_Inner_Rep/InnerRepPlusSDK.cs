// STAND-IN: a SDK dos relógios de firmware abaixo de 5 (Portaria 1510, empregados por PIS),
// sobre o relógio simulado. Não é a SDK do fabricante.
namespace Sdk_Inner_Rep
{
    /// <summary>
    /// Relógios de firmware abaixo de 5: empregados e digitais pelo PIS.
    /// </summary>
    public class InnerRepPlusSDK : InnerRepPlusSimulado
    {
        private int tempoEsperaConexao;
        private bool pis12Digitos;
        private string local;
        private string[] empregador = new string[4];
        private string[] senhas = new string[3];
        private string inicioHorarioVerao;
        private string fimHorarioVerao;

        public void DefinirTempoEsperaConexao(int tempo)
        {
            tempoEsperaConexao = tempo;
        }

        #region Informações do relógio (rep.txt)
        public int SolicitarInformacoesRep()
        {
            return relogio.Responde ? 0 : 1;
        }

        public string LerNumSerieRep()
        {
            return relogio.Valor(RelogioSimulado.Rep, "numSerie");
        }

        public string LerVersaoFirmware()
        {
            return relogio.Valor(RelogioSimulado.Rep, "versaoFirmware");
        }

        public string LerModeloBiometrico()
        {
            return relogio.Valor(RelogioSimulado.Rep, "modeloBiometrico");
        }

        public string LerStatusRep()
        {
            return relogio.Valor(RelogioSimulado.Rep, "statusRep");
        }

        public int SolicitarStatusPapel()
        {
            return relogio.Responde ? 0 : 1;
        }

        public int LerStatusPapel()
        {
            int.TryParse(relogio.Valor(RelogioSimulado.Rep, "statusPapel"), out int codigo);
            return codigo;
        }
        #endregion

        #region Empregador, senhas e horário de verão
        public int DefinirLocal(string local)
        {
            this.local = local;
            return 0;
        }

        public int DefinirEmpregador(string razaoSocial, string cnpjCpf, string cei, int tipoDocumento)
        {
            empregador = new[] { razaoSocial, cnpjCpf, cei, tipoDocumento.ToString() };
            return 0;
        }

        public int EnviarEmpregador()
        {
            if (!relogio.Responde)
                return 1;

            relogio.GravarValores(RelogioSimulado.Empregador, ("razaoSocial", empregador[0]), ("cnpjCpf", empregador[1]),
                ("cei", empregador[2]), ("tipoDocumento", empregador[3]), ("local", local));
            return 0;
        }

        public int DefinirSenhas(string senhaComunicacao, string senhaPendrive, string senhaMenuBiometrico)
        {
            senhas = new[] { senhaComunicacao, senhaPendrive, senhaMenuBiometrico };
            return 0;
        }

        public int EnviarSenhas()
        {
            if (!relogio.Responde)
                return 1;

            relogio.GravarValores(RelogioSimulado.Senhas, ("senhaComunicacao", senhas[0]), ("senhaPendrive", senhas[1]),
                ("senhaMenuBiometrico", senhas[2]));
            return 0;
        }

        public void DefinirHorarioVeraoSemMinutos(int diaInicio, int mesInicio, int anoInicio, int diaFim, int mesFim, int anoFim)
        {
            inicioHorarioVerao = $"{diaInicio:00}/{mesInicio:00}/{anoInicio:0000}";
            fimHorarioVerao = $"{diaFim:00}/{mesFim:00}/{anoFim:0000}";
        }

        public int EnviarHorarioVerao()
        {
            if (!relogio.Responde)
                return 1;

            relogio.GravarValores(RelogioSimulado.HorarioVerao, ("inicio", inicioHorarioVerao), ("fim", fimHorarioVerao));
            return 0;
        }
        #endregion

        #region Empregados
        public void InicializarListaEmpregados()
        {
            listaEmpregados.Clear();
        }

        public int IncluirEmpregadosLista(string nome, string pis, string codBarras, string codProximidade, string codTeclado,
            string nomeExibicao, string senha, bool verificaBiometria, bool duplaVerificacao)
        {
            return IncluirNaLista(pis, nome, codBarras, codProximidade, codTeclado, nomeExibicao, senha,
                verificaBiometria.ToString(), duplaVerificacao.ToString());
        }

        public int EnviarListaIndividualEmpregados()
        {
            return EnviarListaInclusao();
        }

        public void InicializarListaPisEmpregadosExclusao()
        {
            listaEmpregados.Clear();
        }

        /// <summary>
        /// Um PIS vazio é recusado com 9 e fica fora da lista.
        /// </summary>
        public int IncluirPisEmpregadoListaExclusao(string pis)
        {
            return string.IsNullOrWhiteSpace(pis) ? 9 : IncluirNaLista(pis);
        }

        public int EnviarListaExclusaoEmpregados()
        {
            return EnviarListaExclusao(4);
        }

        public void FormatarPis12Digitos(bool formatar)
        {
            pis12Digitos = formatar;
        }

        /// <summary>
        /// O PIS do item selecionado, com 11 dígitos (12 com FormatarPis12Digitos(true)).
        /// </summary>
        public string LerPis()
        {
            return selecionado.Chave.PadLeft(pis12Digitos ? 12 : 11, '0');
        }
        #endregion

        #region Digitais
        public int IncluirEmpregadoListaBio(string pis, string template)
        {
            return IncluirNaListaBio(pis, template);
        }

        public int IncluirEmpregadoListaBioDuasDigitais(string pis, string template1, string template2)
        {
            return IncluirNaListaBio(pis, template1, template2);
        }

        public int IncluirEmpregadoListaBioLC(string pis, string template)
        {
            return IncluirNaListaBio(pis, template);
        }

        public int IncluirEmpregadoListaBioLCDuasDigitais(string pis, string template1, string template2)
        {
            return IncluirNaListaBio(pis, template1, template2);
        }

        public int IncluirEmpregadoListaBioLM(string pis, string template)
        {
            return IncluirNaListaBio(pis, template);
        }

        public int IncluirEmpregadoListaBioLMDuasDigitais(string pis, string template1, string template2)
        {
            return IncluirNaListaBio(pis, template1, template2);
        }

        public int EnviarListaBioEmpregados()
        {
            return EnviarListaBio();
        }

        public void IncluirPisEmpregadoListaBio(string pis)
        {
            IncluirNaListaBio(pis);
        }

        public int SolicitarListaBioEmpregados()
        {
            return SolicitarListaBio();
        }
        #endregion
    }
}
