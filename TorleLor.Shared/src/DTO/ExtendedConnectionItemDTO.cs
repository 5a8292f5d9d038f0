/*
 * Pairs a connection ID with a list of X/Y points and a UsesSmartLines flag.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;
using TorleLor.Shared.Enums;

namespace TorleLor.Shared.DTO;
public record ExtendedConnectionItemDTO (Guid ID, List<(double X,double Y)> Points, bool UsesSmartLines);
