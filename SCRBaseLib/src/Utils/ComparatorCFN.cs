/*
 * Orders CFN command lines by their Sequencial field parsed as an integer, with a null x placed
 * first.
 */
using SCRBaseLib.Lorvatec.Commands;
using System.Collections.Generic;

namespace SCRBaseLib.Lorvatec.Utils
{
    class ComparatorCFN : IComparer<AbstractCommandLine>
    {
        public int Compare(AbstractCommandLine x, AbstractCommandLine y)
        {
            CommandCFNLine objCFNx = (CommandCFNLine)x;
            CommandCFNLine objCFNy = (CommandCFNLine)y;

            if (x == null)
            {
                return -1;
            }
            if (y == null)
            {
                return 1;
            }
            else
            {
                // Compares numerically, so "3" against "10" gives -7 and 3 sorts before 10, unlike
                // a string comparison.
                return int.Parse(objCFNx.Sequencial) - int.Parse(objCFNy.Sequencial);
            }
        }
    }
}
