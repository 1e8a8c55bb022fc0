/*
 * Zero means LEITURA_INICIADA and one means ERRO_NO_INICIO_DA_LEITURA; no other value has a name.
 */
namespace SCR_Base_Inner_REP_Plus.Lorvatec.Base.Rep
{
    public enum RetSolicitarRegistroNSREnum
    {
        LEITURA_INICIADA = 0,
        ERRO_NO_INICIO_DA_LEITURA = 1
    }
}
