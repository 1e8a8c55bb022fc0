/*
 * Maps the return code from adding one employee to the LC biometric list to an IntfFeedback. It
 * uses the same lookup as the non-LC class but its own table, and GetFeedback hands that table to
 * BuildFeedBack.
 */
using System.Collections.Generic;

namespace SCR_Base_Inner_REP_Plus.Lorvatec.Base.Rep
{
    public class RetIncluirEmpregadoListaBioLC
    {
        /// <summary>
        /// Here code 4 means more than 3000 users, compared with 10000 in the non-LC table.
        /// </summary>
        public static Dictionary<int, string> feedbackDictionary = new Dictionary<int, string>
        {
            { 0,  ""},
            { 1,  "1 - Erro no tamanho da string do PIS." },
            { 2,  "2 - Erro no tamanho da string do template." },
            { 3,  "3 - Pis já informado na lista." },
            { 4,  "4 - Mais de 3.000 usuários na lista." },
            { 6,  "6 - Erro ao converter PIS para número (decimal) ou o template para sequência de números (hexadecimais)." }
        };

        /// <summary>
        /// Known non-zero codes give status 1. Code 5 returns null.
        /// </summary>
        public static IntfFeedback BuildFeedBack(int ret, Dictionary<int, string> fbDictionary)
        {
            string message;
            // Code 0 gives status 0 with an empty message. Ret 4 gives status 1 with the 3000-user
            // text.
            if (fbDictionary.TryGetValue(ret, out message))
            {
                return (new IntfFeedback
                {
                    Status = (ret == 0) ? 0 : 1,
                    Message = message
                });
            }

            // Codes with no entry, such as 5, 7 or negative values, return null here.
            return null;
        }

        public static IntfFeedback GetFeedback(int ret)
        {
            // Only this class's own table is searched, so codes shared with the non-LC class can
            // carry different text.
            return BuildFeedBack(ret, feedbackDictionary);
        }
    }
}
