using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

using SiMon_Classes;
using SiMon_Common.Models;
using SiMon_CommonControls.WPF.Business;
using SiMon_CommonControls.WPF.Controls;
using TorleLor.Editor.Controls.Base;
using TorleLor.Editor.Controls.IO;
using TorleLor.Editor.Controls.Lines;
using TorleLor.Editor.Controls.Workspace;
using TorleLor.Editor.Enums;
using TorleLor.Editor.Events.Arguments;
using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Models;
using TorleLor.Editor.Pathfinding;

namespace TorleLor.Editor.Controls
{
	/// <summary>
	/// Represents the editor workspace in which items and their connection lines are displayed and edited.
	/// </summary>
	public partial class EditorWorkspace : EditorItemBase, IEditorWorkspace
	{
		#region Suchvorgang EditorItem
		/// <summary>
		/// Suche ein bestimmtes EditorItem anhand des angegebenen Suchwertes und des Suchtyps.
		/// </summary>
		/// <param name="searchValue">Der Wert nach dem gesucht werden soll.</param>
		/// <param name="searchType">Der Part des EditorItems, nach dem gesucht werden soll.</param>
		private void SearchForContentOnCurrentPage(string searchValue, SearchType searchType = SearchType.Everywhere)
		{
			// Earlier marks are cleared first, so even an empty or whitespace search term removes
			// the previous results before returning.
			ClearSearchResults();

			if (string.IsNullOrWhiteSpace(searchValue))
				return;

			var containedEditorItems = new List<EditorWorkspaceItem>();
			// Only direct children of ContentGrid are searched, which is why the results are
			// limited to the current page.
			var editorItems = ContentGrid.Children.OfType<EditorWorkspaceItem>().ToList();

			if(searchType == SearchType.Everywhere || searchType == SearchType.Macros)
			{
				// Filter Makro-Items
				var macroItems = editorItems.OfType<IMacroEditorItem>().ToList();
				// Macro items are matched through their interface and then narrowed back to
				// EditorWorkspaceItem so they can be marked and stored with the other results.
				var matchingMacros = macroItems
					.Where(x => x.DoesFilterStringMatch(searchValue))
					.OfType<EditorWorkspaceItem>();

				// Passende nach oben holen
				containedEditorItems.AddRange(matchingMacros);
			}

			if(searchType == SearchType.Everywhere || searchType == SearchType.DKs)
			{
				// Filter Datenbausteine
				var dataKonfigItems = editorItems.OfType<DataKonfigItem>().ToList();
				var matchingDataKonfigs = dataKonfigItems
					.Where(x => x.DoesFilterStringMatch(searchValue));

				// Passende nach oben holen
				containedEditorItems.AddRange(matchingDataKonfigs);
			}

			// Zeige Ergebnisse
			if(containedEditorItems.Count == 0)
			{
				ShowToast("Found no items matching the search term on current page");
				SendActivity(
					$"No items found on current page",
					MessagePriority.Third);
				return;
			}

			// Every match is both flagged on the item and stored, so ClearSearchResults can later
			// unflag exactly these items.
			foreach(var editorItem in containedEditorItems)
			{
				editorItem.SetSearchResult(true);
				_CurrentSearchResults.Add(editorItem);
			}

			ShowToast($"Found {containedEditorItems.Count} items matching the search term on current page");
			SendActivity(
					$"{containedEditorItems.Count} items found on current page",
					MessagePriority.Third);
		}
		#endregion

		#region Ergebnis-Suche löschen
		/// <summary>
		/// Lösche Suchmarkierungen sämtlicher aktuell markierter Suchresultate.
		/// </summary>
		private void ClearSearchResults()
		{
			foreach(var result in _CurrentSearchResults)
			{
				result.SetSearchResult(false);
			}

			// The list is emptied only after every item has been unflagged; clearing it first
			// would leave stale markings on the canvas.
			_CurrentSearchResults.Clear();
			SendActivity(
				"Search results cleared",
				MessagePriority.Default);
		}
		#endregion

		#region Verbindungslinien
		/// <summary>
		/// Ersetzt sämtliche in der Arbeitsumgebung existierenden Verbindungslienien, sodass mit der zuletzt oder
		/// aktuell gesetzten Methode erneut eine neue Linie gezeichnet wird.
		/// </summary>
		private async Task ReplaceLines()
		{
			// The mode is read once, so all lines in this pass are compared against the same
			// target even if PathMode changes while the pass runs.
			var targetPathMode = PathMode;
			
			// Store data of lines that need replacement BEFORE any regeneration
			var linesToUpdate = new List<(IOConnection connection, EditorLine line)>();
			
			// Lines are only collected here and replaced afterwards, so _LineDictionary is not
			// changed while it is being enumerated.
			foreach (var (connection, line) in _LineDictionary)
			{
				switch (line)
				{
					case StraightSegmentedEditorLine straightEditorLine:
						// Currently straight - update if conversion needed
						if (targetPathMode == PathMode.StraightLines)
						{
							// Inside the switch, continue moves to the next dictionary entry and
							// skips the Add below.
							continue; // Already correct
						}
						linesToUpdate.Add((connection, straightEditorLine));
						break;
					
					case PathFindingEditorLine pathFindingLine:
						// Currently pathfinding - update based on current mode and algorithm
						if (!IsPathFindingActive())
						{
							linesToUpdate.Add((connection, pathFindingLine));
							break;
						}
						var currentAlgorithm = pathFindingLine.Algorithm;
						// An algorithm not handled below is neither queued nor skipped explicitly,
						// so such a line stays as it is.
						switch (currentAlgorithm)
						{
							case PathFindingAlgorithm.AStar8D:
							{
								if (targetPathMode == PathMode.PathFinding_AStar8D)
								{
									continue; // Already correct
								}
								linesToUpdate.Add((connection, pathFindingLine));
								break;
							}
							case PathFindingAlgorithm.ModHanan:
							{
								if (targetPathMode == PathMode.ModHanan)
								{
									continue; // Already correct
								}
								linesToUpdate.Add((connection, pathFindingLine));
								break;
							}
						}
						break;
				}
			}
			
			// If no lines need updating, we're done
			if (linesToUpdate.Count == 0)
			{
				// When every line already matches the target mode, nothing is removed or redrawn.
				return;
			}
			
			// Now regenerate only the lines that need updating
			foreach (var (connection, line) in linesToUpdate)
			{
				// Zuerst bestehende Linie restlos entfernen
				RemoveConnection(line, false, true);
				
				// Neue Linie zeichnen mit aktuellem PathMode
				AddConnection(
					connection,
					true,
					true);
			}
			
			// The method does no asynchronous work; it completes synchronously and only returns a
			// Task.
			await Task.CompletedTask;
		}
		#endregion

		#region Linien-Aktualisierung

		/// <summary>
		/// Aktualisiere die graphische Darstellung sämtlicher Verbindungslinien der Arbeitsumgebung.
		/// </summary>
		private void UpdateLines()
		{
			// Each line is recomputed from the current positions of its connection's input and
			// output, so this runs after items have moved.
			foreach (var (connection, line) in _LineDictionary)
			{
				var input = connection.Input;
				var output = connection.Output;

				switch (line)
				{
					// A line type other than these two is left untouched.
					case StraightSegmentedEditorLine straightEditorLine:
						UpdateLineCoordinates(
							straightEditorLine,
							input,
							output);
						break;
					case PathFindingEditorLine pathFindingLine:
						UpdateLineCoordinates(
							pathFindingLine,
							input,
							output);
						break;
				}
			}
		}

		/// <summary>
		/// Aktualisiere die graphische Darstellung der übergebenen Verbindungslinien.
		/// </summary>
		/// <param name="lines">Die zu aktualisierenden Verbindungslinien.</param>
		private void UpdateLines(List<EditorLine> lines)
		{
			foreach (var line in lines)
			{
				// A line that has no connection in _LineDictionary is skipped, so passing stale
				// lines is harmless.
				var success = _LineDictionary.TryGetValueByKey2(
					line,
					out var connection);

				if (!success)
				{
					continue;
				}

				var input = connection.Input;
				var output = connection.Output;

				switch (line)
				{
					case StraightSegmentedEditorLine straightEditorLine:
						UpdateLineCoordinates(
							straightEditorLine,
							input,
							output);
						break;
					case PathFindingEditorLine pathFindingLine:
						UpdateLineCoordinates(
							pathFindingLine,
							input,
							output);
						break;
					default:
						break;
				}
			}

		}

		#endregion

		#region Linien-Konnektivität
		/// <summary>
		/// Aktualisiere die Koordinaten der Verbindungslinien zwischen IO-Elementen, sodass sie entsprechend im Arbeitsumfeld
		/// positioniert sind.
		/// </summary>
		/// <param name="line">Die Verbindungslinien, deren Koordinaten aktualisiert werden sollen.</param>
		/// <param name="io1">Das erste IO-Element, welches mit der EditorLine (line) verbunden ist.</param>
		/// <param name="io2">Das zweite (Peer) IO-Element, welches mit der EditorLine (line) verbunden ist.</param>
		private void UpdateLineCoordinates(StraightSegmentedEditorLine line, IOElement io1, IOElement io2)
		{
			line.UpdateLineCoordinates(
				GetRelativePosition(io1),
				GetRelativePosition(io2));
		}

		/// <summary>
		/// Aktualisiere die Koordinaten der Geometrie der Verbindungslinien zwischen IO-Elementen, sodass sie entsprechend im Arbeitsumfeld
		/// positioniert ist.
		/// </summary>
		/// <param name="line">Die Verbindungslinien, deren Koordinaten aktualisiert werden sollen.</param>
		/// <param name="io1">Das erste IO-Element, welches mit der EditorLine (line) verbunden ist.</param>
		/// <param name="io2">Das zweite (Peer) IO-Element, welches mit der EditorLine (line) verbunden ist.</param>
		private void UpdateLineCoordinates(PathFindingEditorLine line, IOElement io1, IOElement io2)
		{
			// Every call runs a full path search, so updating many pathfinding lines costs one
			// search each.
			var grid = GetSearchGrid(false, false);
			var start = GetRelativePosition(io1);
			var end = GetRelativePosition(io2);
			var settings = GetPathFindingSettings();

			// Führe Pfadsuche durch
			var searchResult = PathFindingFacade.SearchPath(
				grid,
				start.ToCoordinate2D(),
				end.ToCoordinate2D(),
				settings);

			// If the search fails, the method returns early and the line keeps its previous
			// geometry rather than being cleared.
			if (!searchResult.TryPickT0(out var path, out var error)) return;

			// Erzeuge neue Linien-Geometrie anhand ermittelter Pfad
			var newGeometry = PathFindingFacade.CreatePathGeometry(
				path.Value,
				start,
				end);

			// Update existierende Linien-Geometrie
			line.UpdateLineGeometry(newGeometry);
		}
		#endregion
		
		#region ItemRectangle-Dimensionen
		/// <summary>
		/// Aktualisiere die Dimensionen der Item-Auswahl-Rahmen.
		/// </summary>
		private void UpdateSelectionBorderDimensions()
		{
			// With nothing selected, the rectangle comes from an empty list; the frame then takes
			// whatever GetRectangleContainingItems returns for that case.
			var items = _CurrentlySelectedItems
				.Keys
				.ToList();
			var rect = GetRectangleContainingItems(items).Item1;
			UpdateSelectionBorderDimensions(rect);
		}

		/// <summary>
		/// Aktualisiere die Dimensionen der Item-Auswahl-Rahmen.
		/// </summary>
		private void UpdateSelectionBorderDimensions(Rect rect)
		{
			// The frame is positioned through its left and top margin, so right and bottom stay 0
			// and Width and Height alone set its size.
			_CurrentlySelectedItemsBorder.Width = rect.Width;
			_CurrentlySelectedItemsBorder.Height = rect.Height;
			_CurrentlySelectedItemsBorder.Margin = new Thickness(
				rect.X,
				rect.Y,
				0,
				0);
		}
		#endregion

		#region ItemRectangle-Bewegung
		/// <summary>
		/// Aktualisiere die Position der Item-Auswahl-Rahmen relativ zur aktuellen Position.
		/// </summary>
		/// <param name="horizontalOffset">The horizontal offset.</param>
		/// <param name="verticalOffset">The vertical offset.</param>
		private void UpdateSelectionBorderPositionRelative(double horizontalOffset, double verticalOffset)
		{
			// Setzen der aktualisierten absoluten Position des Rahmens
			var currentPosition = _CurrentlySelectedItemsBorder.Margin;
			// The offsets are added to the current margin, so repeated calls accumulate: a margin
			// of (10, 20) moved by (5, -3) becomes (15, 17).
			_CurrentlySelectedItemsBorder.Margin = new Thickness(
				currentPosition.Left + horizontalOffset,
				currentPosition.Top + verticalOffset,
				0,
				0);
		}

		/// <summary>
		/// Aktualisiere die Position der Item-Auswahl-Rahmen.
		/// </summary>
		/// <param name="x">The x coordinate to update to.</param>
		/// <param name="y">The y coordinate to update to.</param>
		private void UpdateSelectionBorderPositionAbsolute(double x, double y)
		{
			// Setzen der aktualisierten absoluten Position des Rahmens
			_CurrentlySelectedItemsBorder.Margin = new Thickness(
				x,
				y,
				0,
				0);

		}
		#endregion

		#region ItemRectangle-Transform Event-Handler
		/// <summary>
		/// Only straight segmented lines react to this event; pathfinding lines in the selection
		/// keep their shape.
		/// </summary>
		private void BorderItem_TransformLines(object sender, TransformLinesEventArgs e)
		{
			// Hole alle Linien
			var lines = GetAllLinesForSelection();

			// Aktualisiere die Linientypen entsprechend der im Event-Args übergebenen
			foreach(var straightEditorLine in lines.OfType<StraightSegmentedEditorLine>())
			{
				// Modes other than Direct and SmartSegmented leave UseSmartLines unchanged.
				switch (e.Mode)
				{
					case TransformLineMode.Straight:
						straightEditorLine.UseSmartLines = false;
						break;
					case TransformLineMode.Smart:
						straightEditorLine.UseSmartLines = true;
						break;
				}
			}
		}

		#endregion

		#region DK-InputBlockliste
		/// <summary>
		/// Aktualisiert die Anzeige des User-Interface-Indikators für DataKonfig-Eingangsblockaden.
		/// </summary>
		/// <param name="dkBlockList">Die Liste der DataKonfiguration, welche bereits eingehende Verbindungen haben.</param>
		public async Task UpdateDatakonfigInputBlockers(Dictionary<Guid, string> dkBlockList)
		{
			// Prüfe Enthalten von DataKonfiguration-Eingangsblöcken
			if(ContentGrid != null && ContentGrid.Children != null && ContentGrid.Children.Count > 0)
			{
				foreach(var child in ContentGrid.Children)
				{
					// Only DataKonfigItem children are checked; all other children are skipped.
					var dkItem = child as DataKonfigItem;
					if(dkItem == null) { continue; }

					// Prüfe ob DK-Eingang schon belegt ist
					var dkID = dkItem.ID;
					var dkSName = dkItem.Data?.DataKonfigSName;

					// The item is marked as in use only when its own ID is not a key in the list
					// but its SName appears among the values. For example, with the list {A:
					// "s1"}, an item with ID A is not marked, while another item with ID B and
					// SName "s1" is marked.
					var blockedDKSNames = dkBlockList.Values;
					var dkItemHasConnectedInput = dkBlockList.TryGetValue(
						dkID,
						out var instanceSName);
					var dkItemSNameFound = blockedDKSNames.Contains(dkSName);

					// Every other case resets the flag, so items freed since the last call lose
					// their marker.
					if(!dkItemHasConnectedInput && dkItemSNameFound)
					{
						dkItem.IsInputAlreadyInUse = true;
					}
					else dkItem.IsInputAlreadyInUse = false;
				}
			}

			// The method does no asynchronous work; it completes synchronously and only returns a
			// Task.
			await Task.CompletedTask;
		}
		#endregion

		#region ZoomAndPanControl-Event-Handler

		private void ZoomAndPanControl_MouseDown(object sender, MouseButtonEventArgs e)
		{
			if (sender is not ZoomAndPanControl zoomAndPanControl) return;

			// Prüfe notwendige Vorbedingung
			if (!IsPanningValid(e)) return;

			// Vorbereiten des Ziehvorgangs der Arbeitsfläche
			_PanningContentStartingPosition = e.GetPosition(_ContentGridParent);
			// Setting PanningContent here is what lets MouseMove shift the content until MouseUp
			// resets the action.
			CurrentAction = CurrentEditorAction.Panning;

			Mouse.OverrideCursor = Cursors.ScrollAll;
			// Capturing the mouse keeps move and up events coming to this control even when the
			// pointer leaves it during a drag.
			zoomAndPanControl.CaptureMouse();
			e.Handled = true;
		}

		private async void ZoomAndPanControl_MouseUp(object sender, MouseButtonEventArgs e)
		{
			if (sender is not ZoomAndPanControl zoomAndPanControl) return;

			// A pending multi-selection is finished first and takes priority over ending a pan.
			if (CurrentAction == CurrentEditorAction.OpenMultiSelectionGrid)
			{
				// Beende Multiselektion ab
				await FinishMultiSelection();

				// Mache Event als gehandelt kenntlich
				e.Handled = true;

				return;
			}

			// Prüfe notwendige Vorbedingung
			if (IsPanningValid(e))
			{
				// Zurücksetzen des Ziehvorgangs der Arbeitsfläche
				ResetEditorAction();
				Mouse.OverrideCursor = Cursors.Arrow;

				// The capture taken in MouseDown is released here, so later mouse events are
				// routed normally again.
				zoomAndPanControl.ReleaseMouseCapture();
				var contentPosition = zoomAndPanControl.GetContentPosition();
				RaisePositionChange(contentPosition);

				// Mache Event als gehandelt kenntlich
				e.Handled = true;

				return;
			}
		}

		/// <summary>
		/// Ermittle ob schwenken der Arbeitsfläche möglich ist.
		/// </summary>
		/// <param name="args">Optionale Maus-Ereignis-Argumente</param>
		/// <returns>True, wenn die Arbeitsfläche geschwenkt werden kann; ansonsten False.</returns>
		private bool IsPanningValid(MouseButtonEventArgs args = null)
		{
			// Verbiete Schwenken bei aktiver Selektion
			if (CurrentAction == CurrentEditorAction.OpenMultiSelectionGrid) return false;

			// Ermittle Position am Bildschirm
			var screenPosition = Mouse.GetPosition(ContentGrid);

			// Wenn auf einer Linie, dann Panning verbieten
			if(IsMouseOverLine(screenPosition, out _)) return false;

			// Ermittle Ursache des Ereignisses
			var mouseButtons = args?.ChangedButton;
			// In Selection mode only the middle or right button pans; with no arguments the button
			// is null, so panning is refused there.
			switch (CurrentMode)
			{
				case CurrentEditorMode.Normal:
					return true;
				case CurrentEditorMode.Selecting:
				{
					if ((mouseButtons == MouseButton.Middle) ||
						(mouseButtons == MouseButton.Right))
						return true;
					return false;
				}
				default:
					return true;
			}
		}

		private void ZoomAndPanControl_MouseMove(object sender, MouseEventArgs e)
		{
			if (sender is not ZoomAndPanControl zoomAndPanControl) return;

			var origContentMouseDownPoint = _PanningContentStartingPosition;
			// Panning happens only while a pan is active and a starting point was stored by
			// MouseDown.
			if (CurrentAction == CurrentEditorAction.Panning &&
				origContentMouseDownPoint.HasValue)
			{
				// Berechne neue Position der Arbeitsfläche
				var curContentMousePoint = e.GetPosition(_ContentGridParent);
				// The offset is subtracted from the content offset, so the content follows the
				// pointer. Dragging 30 pixels to the right lowers ContentOffsetX by 30.
				var dragOffset = curContentMousePoint - origContentMouseDownPoint.Value;

				// Aktualisiere Arbeitsflächen-Position
				zoomAndPanControl.ContentOffsetX -= dragOffset.X;
				zoomAndPanControl.ContentOffsetY -= dragOffset.Y;

				// Mache Event als gehandelt kenntlich
				e.Handled = true;
			}
			else
			{
				// Ermittle Position am Bildschirm
				var screenPosition = Mouse.GetPosition(ContentGrid);

				// Multiselektion-Update
				var multiSelectionRectangle = _CurrentSelectionSpanItem;
				// Without an active selection rectangle, a move outside panning changes nothing.
				if (CurrentAction == CurrentEditorAction.OpenMultiSelectionGrid && multiSelectionRectangle != null)
				{
					HandleMouseMoveDuringMultiSelection(
						screenPosition,
						multiSelectionRectangle,
						true);

					// Mache Event als gehandelt kenntlich
					e.Handled = true;

					return;
				}
			}
		}

		private void ZoomAndPanControl_MouseEnter(object sender, MouseEventArgs e)
		{
			if (sender is not ZoomAndPanControl zoomAndPanControl) return;
		}

		private void ZoomAndPanControl_MouseLeave(object sender, MouseEventArgs e)
		{
			if (sender is not ZoomAndPanControl zoomAndPanControl) return;
		}

		private void ZoomAndPanControl_MouseWheel(object sender, MouseWheelEventArgs e)
		{
			// Mache Event als gehandelt kenntlich
			e.Handled = true;

			// The event is marked handled before the sender check, so the wheel never scrolls a
			// parent, even when no zoom takes place.
			if (sender is not ZoomAndPanControl zoomAndPanControl) return;

			// Zoom soll sich immer auf die Mausposition auswirken - Koordinaten relativ zum Content-Grid,
			// also Offset beachten und so berechnen, dass der Punkt unter dem Cursor beim Zoom stabil bleibt
			var contentZoomCenter = e.GetPosition(_ContentGridParent);
			contentZoomCenter.X += 500;	// Ausgleich der 500-Pixel-Normalisierung
			contentZoomCenter.Y += 250; // Ausgleich der 250-Pixel-Normalisierung

			// A delta of zero returns before any position change is raised.
			if (e.Delta > 0)
				ZoomIn(zoomAndPanControl, contentZoomCenter);
			else if (e.Delta < 0)
				ZoomOut(zoomAndPanControl, contentZoomCenter);
			else return;

			RaisePositionChange(zoomAndPanControl.GetContentPosition());
		}

		/// <summary>
		/// Schwenke die Kameramitte auf mittleren der Arbeitsfläche.
		/// </summary>
		public void TryPanToAllItems()
		{
			// Hole Bereich der Arbeitsumgebung a,s Grid
			var macros = EditorCache.MacroData;
			// Both macro and DataKonfig data from the cache are used, not just items on the
			// current page.
			var dks = EditorCache.DataKonfigData;

			// Finde die Feldmaße für das Grid
			double? minX = null;
			double? maxX = null;
			double? minY = null;
			double? maxY = null;

			foreach (var macroItem in macros)
			{
				var macroData = macroItem.Value;
				if (!minY.HasValue || minY.Value > macroData.Y)
					minY = macroData.Y;

				if (!maxY.HasValue || maxY.Value < macroData.Y)
					maxY = macroData.Y;

				if (!minX.HasValue || minX.Value > macroData.X)
					minX = macroData.X;

				if (!maxX.HasValue || maxX.Value < macroData.X)
					maxX = macroData.X;
			}

			foreach (var dkItem in dks)
			{
				var dkData = dkItem.Value;
				if (!minY.HasValue || minY.Value > dkData.Y)
					minY = dkData.Y;

				if (!maxY.HasValue || maxY.Value < dkData.Y)
					maxY = dkData.Y;

				if (!minX.HasValue || minX.Value > dkData.X)
					minX = dkData.X;

				if (!maxX.HasValue || maxX.Value < dkData.X)
					maxX = dkData.X;
			}

			// Ermittle Standardwerte
			minX ??= 0d;
			minY ??= 0d;

			maxX ??= 300d;
			maxY ??= 300d;

			// Berechne Zentrum
			var x = minX.Value + (maxX.Value - minX.Value) / 2;
			var y = minY.Value + (maxY.Value - minY.Value) / 2;
			var point = new Point(x, y);

			// The view always ends at a scale of 0.8, whatever zoom was active before.
			ZoomAndMoveTo(point, 0.8);
		}

		/// <summary>
		/// Setzt Kamerazoom auf angegebenen Wert und bewegt Kamera auf Position.
		/// </summary>
		/// <param name="point">Der Punkt, auf den geschwenkt werden soll.</param>
		/// <param name="scale">Der Wert des Zoom-Wertes.</param>
		public void ZoomAndMoveTo(Point point, double scale)
		{
			// Hole ContentGrid des ZoomAndPanControls
			var contentGrid = _ZoomAndPanControl;
			if (contentGrid == null) return;

			// The zoom is applied at once, and only the move to the point is animated.
			contentGrid.ZoomTo(scale);
			contentGrid.AnimatedSnapTo(point);
		}

		/// <summary>
		/// Setzt den Kamerazoom zurück auf einen Wert von 1.0.
		/// </summary>
		public void ResetZoomAnimated()
		{
			// Hole ContentGrid des ZoomAndPanControls
			var contentGrid = _ZoomAndPanControl;
			if (contentGrid == null) return;

			contentGrid.AnimatedZoomTo(1.0);
			// The position is read right after the animated zoom starts, so it may come before the
			// animation finishes.
			var contentPosition = contentGrid.GetContentPosition();
			RaisePositionChange(contentPosition);
		}

		public void ResetZoomFast()
		{
			// Hole ContentGrid des ZoomAndPanControls
			var contentGrid = _ZoomAndPanControl;
			if (contentGrid == null) return;

			contentGrid.ZoomTo(1.0);
			var contentPosition = contentGrid.GetContentPosition();
			RaisePositionChange(contentPosition);
		}

		/// <summary>
		/// Verkleinert den Zoom am Bildschirm.
		/// </summary>
		/// <param name="zoomAndPanControl">Das ZoomAndPanControl, auf dem der Zoom ausgeführt werden soll.</param>
		/// <param name="contentZoomCenter">Das Zentrum des angeforderten Zooms.</param>
		private void ZoomOut(ZoomAndPanControl zoomAndPanControl, Point contentZoomCenter)
		{
			// Each step changes the scale by a fixed amount, not a factor: from 1.0 one step gives
			// 0.98, or 0.9 with Ctrl held.
			zoomAndPanControl.ZoomAboutPoint(zoomAndPanControl.ContentScale - GetZoomOffset(), contentZoomCenter);
			var contentPosition = zoomAndPanControl.GetContentPosition();
			RaisePositionChange(contentPosition);
		}

		/// <summary>
		/// Vergrößert den Zoom am Bildschirm.
		/// </summary>
		/// <param name="zoomAndPanControl">Das ZoomAndPanControl, auf dem der Zoom ausgeführt werden soll.</param>
		/// <param name="contentZoomCenter">Das Zentrum des angeforderten Zooms.</param>
		private void ZoomIn(ZoomAndPanControl zoomAndPanControl, Point contentZoomCenter)
		{
			zoomAndPanControl.ZoomAboutPoint(zoomAndPanControl.ContentScale + GetZoomOffset(), contentZoomCenter);
			var contentPosition = zoomAndPanControl.GetContentPosition();
			RaisePositionChange(contentPosition);
		}

		/// <summary>
		/// Ermittelt den Wert der bei der Veränderung des Zooms hinzugefügt bzw. entfernt wird.
		/// </summary>
		private static double GetZoomOffset()
		{
			// Ist Control gedrückt, dann anderen Zoom-Wert nehmen
			return HotkeyHelper.CtrlPressed() ? 0.1 : 0.02;
		}

		/// <summary>
		/// Hebe die Veränderung der Arbeitsfläche im Editor auf.
		/// </summary>
		/// <param name="position">Die neue Arbeitsflächenposition.</param>
		private void RaisePositionChange(ContentPosition position)
		{
		}
		#endregion
	}
}
