// STAND-IN: a SDK dos relógios de firmware 5 em diante (Portaria 671, funcionários por CPF),
// sobre o relógio simulado. Não é a SDK do fabricante.
namespace Sdk_Inner_Rep
{
    /// <summary>
    /// Relógios de firmware 5 em diante: funcionários e digitais pelo CPF.
    /// </summary>
    public class InnerRepPlus_V5 : InnerRepPlusSimulado
    {
        #region Funcionários
        public void InicializarListaFuncionarios()
        {
            listaEmpregados.Clear();
        }

        public int IncluirFuncionariosLista(string nome, string cpf, string codBarras, string codProximidade, string codTeclado,
            string nomeExibicao, string senha, bool verificaBiometria, bool duplaVerificacao)
        {
            return IncluirNaLista(cpf, nome, codBarras, codProximidade, codTeclado, nomeExibicao, senha,
                verificaBiometria.ToString(), duplaVerificacao.ToString());
        }

        public int EnviarListaIndividualFuncionarios()
        {
            return EnviarListaInclusao();
        }

        public void InicializarListaCpfFuncionariosExclusao()
        {
            listaEmpregados.Clear();
        }

        /// <summary>
        /// Um CPF vazio é recusado com 9 e fica fora da lista.
        /// </summary>
        public int IncluirCpfFuncionarioListaExclusao(string cpf)
        {
            return string.IsNullOrWhiteSpace(cpf) ? 9 : IncluirNaLista(cpf);
        }

        public int EnviarListaExclusaoFuncionarios()
        {
            return EnviarListaExclusao(200);
        }

        /// <summary>
        /// O CPF do item selecionado, com 11 dígitos.
        /// </summary>
        public string LerCPF()
        {
            return selecionado.Chave.PadLeft(11, '0');
        }
        #endregion

        #region Digitais
        public int IncluirFuncionarioListaBio(string cpf, string template)
        {
            return IncluirNaListaBio(cpf, template);
        }

        public int IncluirFuncionarioListaBioDuasDigitais(string cpf, string template1, string template2)
        {
            return IncluirNaListaBio(cpf, template1, template2);
        }

        public int IncluirFuncionarioListaBioLC(string cpf, string template)
        {
            return IncluirNaListaBio(cpf, template);
        }

        public int IncluirFuncionarioListaBioLCDuasDigitais(string cpf, string template1, string template2)
        {
            return IncluirNaListaBio(cpf, template1, template2);
        }

        public int IncluirFuncionarioListaBioLM(string cpf, string template)
        {
            return IncluirNaListaBio(cpf, template);
        }

        public int IncluirFuncionarioListaBioLMDuasDigitais(string cpf, string template1, string template2)
        {
            return IncluirNaListaBio(cpf, template1, template2);
        }

        public int EnviarListaBioFuncionarios()
        {
            return EnviarListaBio();
        }

        public void IncluirCpfFuncionarioListaBio(string cpf)
        {
            IncluirNaListaBio(cpf);
        }

        public int SolicitarListaBioFuncionarios()
        {
            return SolicitarListaBio();
        }
        #endregion
    }
}
