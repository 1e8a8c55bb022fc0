/*
 * Results for RetDefinirEmpregador: SUCESSO or one of six ERRO_ codes.
 */
namespace SCR_Base_Inner_REP_Plus.Lorvatec.Base.Rep
{
    public enum RetDefinirEmpregadorEnum
    {
        SUCESSO,
        ERRO_RAZAO_SOCIAL,
        ERRO_CNPJ_CPF,
        ERRO_CEI,
        ERRO_TIPO_IDENTIFICADOR,
        ERRO_CONVERSAO,
        ERRO_CARACTER_INVALIDO_RAZAO_SOCIAL
    }
}
