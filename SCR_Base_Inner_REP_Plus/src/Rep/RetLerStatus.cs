/*
 * Maps the return code of a status read to an IntfFeedback. Codes 0, 1 and 3 count as success,
 * with status 0 and an empty message. Codes 2, 4, 5, 6 and 200 give status 1, while codes 7 to 199
 * and all others give null.
 */
using System.Collections.Generic;

namespace SCR_Base_Inner_REP_Plus.Lorvatec.Base.Rep
{
    public class RetLerStatus
    {
        public static Dictionary<int, string> feedbackDictionary = new Dictionary<int, string>
        {
            { 0,  ""},
            { 1,  "" },
            { 3,  "" },
            { 2,  "2 - Base cheia."},
            { 4,  "4 - Não realizou a operação." },
            { 5,  "5 - Rep sem empregador cadastrado." },
            { 6,  "6 - Erro na inclusão." },

            { 200, "200 - CPF não cadastrado." }
        };

        public static IntfFeedback BuildFeedBack(int ret, Dictionary<int, string> fbDictionary)
        {
            string message;
            if (fbDictionary.TryGetValue(ret, out message))
            {
                // For example, ret 3 returns status 0 with message "", and ret 200 returns status
                // 1.
                return (new IntfFeedback
                {
                    Status = (ret == 0 || ret == 1 || ret == 3) ? 0 : 1,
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
