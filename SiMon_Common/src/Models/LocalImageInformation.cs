/*
 * Immutable result for an image item: where its file is expected, whether that file exists and
 * whether its binaries are set.
 */
using SiMon_Classes;

namespace SiMon_Common.Models;
public class LocalImageInformation
{
    public string ExpectedImagePath {get;}
    public clsBilder ImageItem { get; }
    public bool Exists { get; }
    public bool BinariesAreSet { get; }

    public LocalImageInformation(clsBilder imageItem, string expectedImagePath, bool exists, bool binariesAreSet)
    {
        ImageItem = imageItem;
        ExpectedImagePath = expectedImagePath;
        Exists = exists;
        BinariesAreSet = binariesAreSet;
    }
}
