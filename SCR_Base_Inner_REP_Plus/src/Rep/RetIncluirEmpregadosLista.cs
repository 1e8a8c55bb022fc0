/*
 * Maps the return code from adding an employee to the list into an IntfFeedback. Unlike most
 * sibling mappers, every listed error code from 1 through 16 gives status 9 rather than 1. Code 0
 * gives status 0 with an empty message, and codes outside 0 to 16 give null.
 */
using System.Collections.Generic;

namespace SCR_Base_Inner_REP_Plus.Lorvatec.Base.Rep
{
    public class RetIncluirEmpregadosLista
    {
        /// <summary>
        /// Codes 8, 9, 12 and 13 report duplicates within the list, and 10 reports the employee
        /// limit. All of them share status 9.
        /// </summary>
        public static Dictionary<int, string> feedbackDictionary = new Dictionary<int, string>
        {
            { 0,  ""},
            { 1,  "1 - Erro no cadastro do nome." },
            { 2,  "2 - Erro no cadastro do PIS." },
            { 3,  "3 - Erro no cadastro do Cartão barras." },
            { 4,  "4 - Erro no cadastro do nome de exibição." },
            { 5,  "5 - Erro na configuração de entrada via teclado." },
            { 6,  "6 - Erro no cadastro da senha." },
            { 7,  "7 - Erro no cadastro para verificação de biometria." },
            { 8,  "8 - PIS repetido na lista." },
            { 9,  "9 - Cartão barras repetido na lista." },
            { 10, "10 - Limite de empregados atingido." },
            { 11, "11 - Erro de Conversão." },
            { 12, "12 - Erro Cartão Prox Repetido." },
            { 13, "13 - Erro Número do teclado repetido." },
            { 14, "14 - Erro no cadastro do cartão prox." },
            { 15, "15 - Erro de caracteres inválido no nome." },
            { 16, "16 - Erro de caracteres inválido nome exibição." }
        };

        public static IntfFeedback BuildFeedBack(int ret, Dictionary<int, string> fbDictionary)
        {
            string message;
            if (fbDictionary.TryGetValue(ret, out message))
            {
                // For example, ret 10 returns status 9 with the message "10 - Limite de empregados
                // atingido."
                return (new IntfFeedback
                {
                    Status = (ret == 0) ? 0 : 9,
                    Message = message
                });
            }

            return null;
        }

        public static IntfFeedback GetFeedback(int ret)
        {
            return BuildFeedBack(ret, feedbackDictionary);

        }
    }
}
