/*
 * Codes start at one, so a zero cast to this type matches no member.
 */
namespace SCR_Base_Inner_REP_Plus.Lorvatec.Base.Rep
{
    public enum RetLerResultadoColetaEnum
    {
        REGISTRO_LIDO = 1,
        ULTIMO_REGISTRO_LIDO = 2,
        REGISTRO_INEXISTENTE = 3,
        ERRO = 4
    }
}
