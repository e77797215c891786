/*
 * Server type choices; None marks that no type was chosen.
 */
namespace Integration.Velrodex.Common
{
    public enum GType
    {
        None,
        Gsc,
        Gng
    }
}
