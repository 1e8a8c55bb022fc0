/*
 * Maps the return code of sending an individual employee list to an IntfFeedback, using its own
 * status scheme instead of the plain 0 or 1 used by most sibling mappers. Unlisted codes still
 * return null.
 */
using System.Collections.Generic;

namespace SCR_Base_Inner_REP_Plus.Lorvatec.Base.Rep
{
    public class RetEnviarListaIndividualEmpregados
    {
        public static Dictionary<int, string> feedbackDictionary = new Dictionary<int, string>
        {
            { 0,  ""},
            { 1,  "1 - Ocorreu um erro no envio dos dados." },
            { 4,  "4 - Aguardando resposta do REP." }
        };

        public static IntfFeedback BuildFeedBack(int ret, Dictionary<int, string> fbDictionary)
        {
            string message;
            if (fbDictionary.TryGetValue(ret, out message))
            {
                // Remaps the status so ret 0 stays 0, ret 1 becomes 9, and ret 4 (the only listed
                // code above 1) becomes 1.
                int tempRet = ret;

                if (ret > 1)
                    tempRet = 1;
                else if (ret == 1)
                    tempRet = 9;

                return (new IntfFeedback
                {
                    Status = tempRet,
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
