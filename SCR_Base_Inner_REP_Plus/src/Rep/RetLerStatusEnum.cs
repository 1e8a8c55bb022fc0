/*
 * Status codes from zero to six, plus CPF_NAO_CADASTRADO at 200, far outside that contiguous
 * range.
 */
namespace SCR_Base_Inner_REP_Plus.Lorvatec.Base.Rep
{
    public enum RetLerStatusEnum
    {
        SUCESSO = 0,
        ALTERADO = 1,
        BASE_CHEIA = 2,
        SEM_ALTERACOES = 3,
        NAO_REALIZOU_OPERACAO = 4,
        REP_SEM_EMPREGADOR = 5,
        ERRO = 6,
        CPF_NAO_CADASTRADO = 200
    }

}
