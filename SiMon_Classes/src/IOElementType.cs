/*
 * Says whether an IO element is an input, an output, or Undefined (0).
 */
namespace SiMon_Classes;

public enum IOElementType { Undefined, Input, Output }
