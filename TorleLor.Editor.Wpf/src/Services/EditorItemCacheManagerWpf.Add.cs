/*
 * Turns live editor controls into cache records and stores them in the shared editor item cache.
 * AddWorkspaceItem picks an add method from the item's runtime type. Each add method reads the
 * control's state and converts WPF values such as points, colors and font weights into storable
 * forms. It then sets the record on the control's Data property, stores the record under the
 * item's ID, and raises a notification for the touched collection followed by a general
 * content-updated notification. Connections are stored only as a pair of IO IDs, and both IOs must
 * already be in the IO collection. Their path geometry is kept separately as extended connection
 * data.
 */
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.Configuration;
using SiMon_Classes;
using TorleLor.Editor.Controls;
using TorleLor.Editor.Controls.Base;
using TorleLor.Editor.Controls.IO;
using TorleLor.Editor.Controls.Workspace;
using TorleLor.Editor.Extensions;
using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Interfaces.Services;
using TorleLor.Editor.Models;
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Client.Library.Utility;
using OneOf;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Media;

namespace TorleLor.Editor.Services
{
    public partial class EditorItemCacheManagerWpf
    {
        /// <summary>
        /// Adds the correct cache entry for this kind of editor workspace item.
        /// </summary>
        /// <param name="item"></param>
        /// <param name="currentPosition"></param>
        public void AddWorkspaceItem(EditorWorkspaceItem item, Point currentPosition)
        {
            // Items of any other type fall through without being cached and without an error. The
            // position is passed on unchanged and becomes the stored coordinates.
            switch (item)
            {
                case IMacroEditorItem macro:
                    AddMacro(macro, currentPosition);
                    break;
                case DataKonfigItem dk:
                    AddDataKonfig(dk, currentPosition);
                    break;
                case TextAnnotationItem textAnnotationItem:
                    AddTextItem(textAnnotationItem, currentPosition);
                    break;
                case ImageAnnotationItem imageAnnotationItem:
                    AddImageAnnotationItem(imageAnnotationItem, currentPosition);
                    break;
            }
        }

        /// <summary>
        /// Adds a macro editor item to cache
        /// </summary>
        /// <param name="item"></param>
        /// <param name="currentPosition"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentException"></exception>
        public (MacroItemData all, List<IOItemData> inputData, List<IOItemData> outputData) AddMacro(IMacroEditorItem item, Point currentPosition)
        {
            var id = item.ID;
            // An empty GUID is rejected before anything is read or stored, because the ID is the
            // key of the cache entry. Each add method here has the same guard.
            if (id == Guid.Empty) throw new ArgumentException($"ID was null");
            var modelID = item.ModelId;

            var inputs = item.GetInputs();
            var outputs = item.GetOutputs();

            // The IO data lists are produced before the record is built, because the record's
            // constructor takes them; they are also handed back to the caller in the returned
            // tuple.
            var inputData = AddIOs(inputs);
            var outputData = AddIOs(outputs);

            var templateName = item.UsedMacroTemplate.sName;
            var macroName = item.GeneratedSName;

            var displayName = item.DisplayName;

            var currentPositionTuple = currentPosition.ToTuple();
            // The point is stored as a tuple, the same form UpdatePosition writes through
            // UpdateCoordinates and that generation turns back into a point with
            // Coordinates.ToPoint().
            var data = new MacroItemData(id, modelID, templateName, macroName, displayName, inputData, outputData, currentPositionTuple);

            // The control gets its record before the record enters the cache, so the control
            // already refers to it when the notifications below fire.
            item.Data = data;

            // The item ID is the key; GetData and RemoveWorkspaceItem look records up by this same
            // ID, so it must not change while the item is cached.
            EditorItemCache.MacroData.Add(id, data);

            // The specific collection is announced first and the general content change last.
            EditorItemCache.NotifyPropertyChanged(nameof(EditorItemCache.MacroData));
            EditorItemCache.NotifyContentUpdated();

            return (data, inputData, outputData);
        }

        /// <summary>
        /// Adds a data konfig editor item to cache
        /// </summary>
        /// <param name="item"></param>
        /// <param name="currentPosition"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentException"></exception>
        public (DataKonfigItemData all, List<IOItemData> inputData, List<IOItemData> outputData) AddDataKonfig(DataKonfigItem item, Point currentPosition)
        {
            var id = item.ID;
            if (id == Guid.Empty) throw new ArgumentException($"ID was null");

            var dataKonfig = item.UsedDataKonfig;

            var inputs = item.GetInputs();
            var outputs = item.GetOutputs();

            var inputData = AddIOs(inputs);
            var outputData = AddIOs(outputs);

            var currentPositionTuple = currentPosition.ToTuple();
            // Unlike the macro record, the data konfig record holds the configuration object
            // itself instead of template and macro names, and it takes the position before the IO
            // lists.
            var data = new DataKonfigItemData(id, item.ModelId, dataKonfig, currentPositionTuple, inputData, outputData);

            item.Data = data;

            EditorItemCache.DataKonfigData.Add(id, data);

            EditorItemCache.NotifyPropertyChanged(nameof(EditorItemCache.DataKonfigData));
            EditorItemCache.NotifyContentUpdated();

            return (data, inputData, outputData);
        }

        /// <summary>
        /// Adds a text annotation editor item to cache
        /// </summary>
        /// <param name="item"></param>
        /// <param name="currentPosition"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentException"></exception>
        public AnnotationItemData AddTextItem(TextAnnotationItem item, Point currentPosition)
        {
            var id = item.ID;
            if (id == Guid.Empty) throw new ArgumentException($"ID was null");

            var h = item.ContainerHeight;
            var w = item.ContainerWidth;
            // Missing values get defaults so the record is always complete: null text becomes an
            // empty string, a missing foreground brush gives black, and a missing background brush
            // gives the item type's light grey.
            var text = item.ContainerText ?? "";
            var fc = item.IdleTextForegroundBrush?.Color ?? Colors.Black;
            var bc = item.IdleTextBackgroundBrush?.Color ?? TextAnnotationItem._LightGreyColor;
            var fw = item.AnnotationFontWeight;
            var fs = item.AnnotationFontSize;

            // Colors are stored as hex strings; GetTextAnnotationItem turns them back with
            // ToColor, and the color update methods write the same format.
            var fontColorString = fc.ToHexString();
            var backgroundColorString = bc.ToHexString();

            var currentPositionTuple = currentPosition.ToTuple();

            // The WPF font weight is stored as an enum value and restored with ToFontWeight when
            // items are generated.
            var fontWeightEnum = fw.ToEnum();
            // isImage: false marks the record as text. Text and image annotations share one
            // collection, and GenerateAnnotationItems uses this flag to choose which control to
            // rebuild.
            var data = new AnnotationItemData(id, text, currentPositionTuple, h, w, isImage: false)
            {
                ForegroundColor = fontColorString,
                BackgroundColor = backgroundColorString,
                FontWeight = fontWeightEnum,
                FontSize = fs,
            };

            item.Data = data;
            EditorItemCache.AnnotationData.Add(id, data);

            EditorItemCache.NotifyPropertyChanged(nameof(EditorItemCache.AnnotationData));
            EditorItemCache.NotifyContentUpdated();

            return data;
        }

        /// <summary>
        /// Adds an image editor item to cache
        /// </summary>
        /// <param name="item"></param>
        /// <param name="currentPosition"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentException"></exception>
        public AnnotationItemData AddImageAnnotationItem(ImageAnnotationItem item, Point currentPosition)
        {
            var id = item.ID;
            if (id == Guid.Empty) throw new ArgumentException($"ID was null");

            var h = item.ContainerHeight;
            var w = item.ContainerWidth;
            var text = item.ContainerText ?? "";
            var fc = item.IdleTextForegroundBrush?.Color ?? Colors.Black;
            var bc = item.IdleTextBackgroundBrush?.Color ?? ImageAnnotationItem._LightGreyColor;
            var fw = item.AnnotationFontWeight;
            var fs = item.AnnotationFontSize;

            var fontColorString = fc.ToHexString();
            var backgroundColorString = bc.ToHexString();

            var currentPositionTuple = currentPosition.ToTuple();

            var fontWeightEnum = fw.ToEnum();
            // Apart from the source of the default background color, isImage: true is the only
            // difference from AddTextItem's record; it makes generation rebuild an
            // ImageAnnotationItem.
            var data = new AnnotationItemData(id, text, currentPositionTuple, h, w, isImage: true)
            {
                ForegroundColor = fontColorString,
                BackgroundColor = backgroundColorString,
                FontWeight = fontWeightEnum,
                FontSize = fs,
            };

            item.Data = data;
            EditorItemCache.AnnotationData.Add(id, data);

            EditorItemCache.NotifyPropertyChanged(nameof(EditorItemCache.AnnotationData));
            EditorItemCache.NotifyContentUpdated();

            return data;
        }

        /// <summary>
        /// Adds the connection data to cache
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentException"></exception>
        public ConnectionItemData AddConnection(IOConnection item)
        {
            var inputElement = item.Input;
            var outputElement = item.Output;

            var id = item.ID;
            var inputID = inputElement.ID;
            var outputID = outputElement.ID;

            // All three IDs must be set before the IO collection is consulted.
            if (id == Guid.Empty) throw new ArgumentException($"ID was null");
            if (inputID == Guid.Empty) throw new ArgumentException($"ID was null (for input)");
            if (outputID == Guid.Empty) throw new ArgumentException($"ID was null (for output)");

            // Both endpoints must already be present in the IO collection. All checks run before
            // anything is written, so a failing connection leaves the cache untouched. The input
            // is checked first, so when both are missing the error names the input ID.
            if (!EditorItemCache.IOData.ContainsKey(inputID)) throw new KeyNotFoundException($"Cannot add connection item, because IO item with key {inputElement.ID} was not found");
            if (!EditorItemCache.IOData.ContainsKey(outputID)) throw new KeyNotFoundException($"Cannot add connection item, because IO item with key {outputElement.ID} was not found");

            // Only the IDs are kept here; the path shape lives in ExtendedConnectionData.
            var data = new ConnectionItemData(id, inputID, outputID);
            EditorItemCache.ConnectionData.Add(id, data);

            EditorItemCache.NotifyPropertyChanged(nameof(EditorItemCache.ConnectionData));
            EditorItemCache.NotifyContentUpdated();

            return data;
        }

        /// <summary>
        /// Create data from a ve connection and store them in cache
        /// </summary>
        /// <param name="item"></param>
        /// <param name="properties"></param>
        public ExtendedConnectionItemData AddOrUpdateExtendedConnectionData(IOConnection item, ExtendedEditorPathProperties properties)
        {
            var id = item.ID;
            if (id == Guid.Empty) throw new ArgumentException($"ID was null");

            // An existing extended record is reused and changed in place. Only a connection with
            // no record yet gets a new one added under its ID.
            if (!TryGetExtendedData(item, out var data))
            {
                data = new ExtendedConnectionItemData(id);
                ExtendedConnectionData.Add(id, data);
            }

            // The point list is replaced as a whole, not merged, so segments from an earlier path
            // do not remain. Example: three stored points and two new segment points leave exactly
            // those two points.
            data.Points.Clear();
            data.Points.AddRange(properties.SegmentPoints);
            data.UsesSmartLines = properties.UsesSmartLines;

            // Notifications run in both the new and the updated case.
            NotifyPropertyChanged(nameof(ExtendedConnectionData));
            NotifyContentUpdated();

            return data;
        }

        /// <summary>
        /// Adds generated <see cref="ExtendedConnectionItemData"/> to data cache
        /// </summary>
        /// <param name="item"></param>
        private ExtendedConnectionItemData AddExtendedConnectionData(IOConnection item, ExtendedConnectionItemData dataItem)
        {
            // Unlike AddOrUpdateExtendedConnectionData, this adds the given record without looking
            // for an existing one. GenerateIOConnections calls it only for connections whose
            // lookup found no extended data.
            var id = item.ID;
            if (id == Guid.Empty) throw new ArgumentException($"ID was null");

            ExtendedConnectionData.Add(id, dataItem);
            NotifyPropertyChanged(nameof(ExtendedConnectionData));
            NotifyContentUpdated();

            return dataItem;
        }
    }
}
