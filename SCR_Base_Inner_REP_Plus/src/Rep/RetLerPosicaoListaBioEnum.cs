/*
 * Two result codes: zero for success, one for an invalid position.
 */
namespace SCR_Base_Inner_REP_Plus.Lorvatec.Base.Rep
{
    public enum RetLerPosicaoListaBioEnum
    {
        SUCESSO = 0,
        POSICAO_INVALIDA = 1
    }
}
