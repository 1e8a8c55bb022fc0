/*
 * Result codes with explicit values that skip a few numbers, so one and five have no member.
 */
namespace SCR_Base_Inner_REP_Plus.Lorvatec.Base.Rep
{
    public enum RetDefinirSenhasEnum
    {
        SUCESSO = 0,
        ERRO_SENHA_COMUNIC = 2,
        ERRO_SENHA_PENDRIVE = 3,
        ERRO_SENHA_BIO = 4,
        ERRO_CONVERSAO = 6
    }
}
