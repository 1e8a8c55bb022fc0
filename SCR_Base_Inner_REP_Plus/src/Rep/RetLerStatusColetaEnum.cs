/*
 * Five status codes from one to five; the default value zero matches no member.
 */
namespace SCR_Base_Inner_REP_Plus.Lorvatec.Base.Rep
{
    public enum RetLerStatusColetaEnum
    {
        EM_ANDAMENTO = 1,
        FINALIZADA_COM_REGISTRO = 2,
        FINALIZADA_COM_ULTIMO_REGISTRO = 3,
        FINALIZADA_SEM_REGISTRO = 4,
        FALHA_COMUNICACAO_EQUIPAMENTO = 5
    }
}
