/*
 * Turns the return code from adding one employee to the biometric list into an IntfFeedback.
 * GetFeedback passes this class's static table to BuildFeedBack, which looks the code up and
 * returns a status and message, or null when the code has no entry.
 */
using System.Collections.Generic;

namespace SCR_Base_Inner_REP_Plus.Lorvatec.Base.Rep
{
    public class RetIncluirEmpregadoListaBio
    {
        /// <summary>
        /// Code 4 appears when the list holds more than 10000 users. There is no entry for 5, so
        /// code 5 returns null.
        /// </summary>
        public static Dictionary<int, string> feedbackDictionary = new Dictionary<int, string>
        {
            { 0,  ""},
            { 1,  "1 - Erro no tamanho da string do PIS." },
            { 2,  "2 - Erro no tamanho da string do template." },
            { 3,  "3 - Pis já informado na lista." },
            { 4,  "4 - Mais de 10000 usuários na lista para modelo de equipamento para até 10000 usuários." },
            { 6,  "6 - Erro ao converter PIS para número (decimal) ou o template para sequência de números (hexadecimais)." }
        };

        /// <summary>
        /// Known non-zero codes give status 1.
        /// </summary>
        public static IntfFeedback BuildFeedBack(int ret, Dictionary<int, string> fbDictionary)
        {
            string message;
            // The lookup is by key. For example, ret 3 gives status 1 with "3 - Pis já informado
            // na lista." and ret 0 gives status 0 with an empty message.
            if (fbDictionary.TryGetValue(ret, out message))
            {
                return (new IntfFeedback
                {
                    Status = (ret == 0) ? 0 : 1,
                    Message = message
                });
            }

            // A caller that reads Status from this result without a null check throws
            // NullReferenceException.
            return null;
        }

        public static IntfFeedback GetFeedback(int ret)
        {
            return BuildFeedBack(ret, feedbackDictionary);
        }
    }
}
