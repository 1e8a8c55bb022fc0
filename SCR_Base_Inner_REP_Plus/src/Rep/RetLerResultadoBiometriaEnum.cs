/*
 * Unlike most codes here, zero is BIO_ERRO_COMUNICACAO and success is one; three, eight and ten
 * through twenty-one have no member.
 */
namespace SCR_Base_Inner_REP_Plus.Lorvatec.Base.Rep
{
    public enum RetLerResultadoBiometriaEnum
    {
        BIO_ERRO_COMUNICACAO = 0,
        BIO_PROCESSADO_SUCESSO = 1,
        BIO_FALHA_COMANDO = 2,
        BIO_USUARIO_JA_CADASTRADO = 4,
        BIO_USUARIO_NAO_CADASTRADO = 5,
        BIO_BASE_CHEIA = 6,
        BIO_TIME_OUT_COMUNICACAO = 7,
        BIO_PARAMETRO_INVALIDO = 9,
        BIO_TEMPLATE_INVALIDO = 22
    }

}
