/*
 * Reports whether an editor mode shows a second editor bar: only Selecting returns true, and every
 * other mode returns false.
 */
namespace SiMon_Classes
{
    public static class CurrentEditorModeExtensions
    {
        public static bool HasSecondEditorBar(this CurrentEditorMode editorMode)
        {
            switch (editorMode)
            {
                case CurrentEditorMode.Selecting:
                    {
                        return true;
                    }
            }

            return false;
        }
    }
}
