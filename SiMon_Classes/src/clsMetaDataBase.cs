/*
 * Base of the JSON metadata items (macro, macro template, IO data configuration, replace and
 * formula metadata): change notification for their properties and the validity check each item
 * defines for itself.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using OneOf;

namespace SiMon_Classes;

public abstract class clsMetaDataBase : INotifyPropertyChanged
{
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Raises PropertyChanged for the given property, by default the calling member.
    /// </summary>
    protected void RaisePropertyChanged([CallerMemberName] string propertyName = "")
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    /// <summary>
    /// Checks whether the item holds the values it needs.
    /// </summary>
    /// <returns><see cref="ValidMetaData"/>, or <see cref="InvalidMetaData"/> naming the reason and the item.</returns>
    public abstract OneOf<ValidMetaData, InvalidMetaData> IsValidMetaData();
}
