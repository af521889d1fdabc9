namespace Ixtarex.Util.MetaFileLite
{
    // The data of a font's meta file (its character ranges, ...), as a font holds it
    public interface IFontMetaFile
    {
    }
}
