/*
 * Declares the command status codes and the queue contract for processors.
 */
using System.Collections.Generic;

namespace SCRBaseLib.Lorvatec.Commands {
	public enum CommandStatus { SUCCESS = 0, ERROR=1, CANCELLED=9};

	public interface ICommandProcessor
    {
        Queue<AbstractCommand> CmdQueue { get; set; }
	}
}
