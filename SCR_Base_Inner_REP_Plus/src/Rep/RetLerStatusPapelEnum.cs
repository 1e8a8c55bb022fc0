/*
 * Status codes from zero to seven, then COM_PAPEL at ten; eight and nine are unnamed, and zero is
 * SEM_PAPEL.
 */
namespace SCR_Base_Inner_REP_Plus.Lorvatec.Base.Rep
{
    public enum RetLerStatusPapelEnum
    {
        SEM_PAPEL = 0,
        NAO_INSTALADA = 1,
        ABERTA = 2,
        PAPEL_ENROSCADO = 3,
        PAPEL_NIVEL_1 = 4,
        PAPEL_NIVEL_2 = 5,
        PAPEL_NIVEL_3 = 6,
        PAPEL_NIVEL_4 = 7,
        COM_PAPEL = 10
    }
}
