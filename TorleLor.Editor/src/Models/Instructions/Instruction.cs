/*
 * Empty base type shared by the instruction records.
 */
namespace TorleLor.Editor.Models.Instructions
{
    public class Instruction
    {
    }
}
