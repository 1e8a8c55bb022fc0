/*
 * Seventeen contiguous result codes from zero to sixteen; zero is success, and each other value
 * names one rejected field or rule, such as a repeated PIS or an invalid character in a name.
 */
namespace SCR_Base_Inner_REP_Plus.Lorvatec.Base.Rep
{
    public enum RetIncluirEmpregadosListaEnum
    {
        SUCESSO = 0,
        ERRO_NOME = 1,
        ERRO_PIS = 2,
        ERRO_CARTAO_BARRAS = 3,
        ERRO_NOME_EXIBICAO = 4,
        ERRO_TECLADO = 5,
        ERRO_SENHA = 6,
        ERRO_VERIFICA_BIO = 7,
        ERRO_PIS_REPETIDO = 8,
        ERRO_CARTAO_BARRAS_REPETIDO = 9,
        ERRO_LIMITE_EMPREGADOS = 10,
        ERRO_DE_CONVERSAO = 11,
        ERRO_CARTAO_PROX_REPETIDO = 12,
        ERRO_TECLADO_REPETIDO = 13,
        ERRO_CARTAO_PROX = 14,
        ERRO_CARACTER_INVALIDO_NOME = 15,
        ERRO_CARACTER_INVALIDO_NOME_EXIBICAO = 16
    }
}
