/*
 * Base for one parsed input line. ProcOK and DescrErro hold the parse result, and receivers append
 * replies to ReturnLinesList.
 */
using System;
using System.Collections.Generic;

namespace SCRBaseLib.Lorvatec.Commands
{
    public abstract class AbstractCommandLine
    {
        public Boolean ProcOK { get; set; }
        public string DescrErro { get; set; }
        public List<ICommandReturnLine> ReturnLinesList { get; set; }

        public AbstractCommandLine() {
            ReturnLinesList = new List<ICommandReturnLine>();
        }

    }
}
