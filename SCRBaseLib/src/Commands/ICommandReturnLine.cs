/*
 * Contract for reply lines: GetValue renders one line as text.
 */
namespace SCRBaseLib.Lorvatec.Commands {
	public interface ICommandReturnLine {
		string GetValue();
	}
}
