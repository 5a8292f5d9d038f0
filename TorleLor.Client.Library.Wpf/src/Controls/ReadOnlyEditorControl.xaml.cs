using CommunityToolkit.Mvvm.Messaging;
using SiMon_Classes;
using SiMon_Common.Extensions;
using TorleLor.Client.Library.Messages;
using TorleLor.Client.Library.Services.Empty;
using TorleLor.Editor.Controls;
using TorleLor.Editor.Controls.Workspace;
using TorleLor.Editor.Models;
using TorleLor.Editor.Modules;
using TorleLor.Editor.Services;
using TorleLor.Editor.Utility;
using TorleLor.Shared.DTO;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace TorleLor.Client.Library.Controls
{
    [TemplatePart(Name = "PART_EditorContentControl", Type = typeof(ContentControl))]
    [TemplatePart(Name = "PART_ResetFocusButton", Type = typeof(Button))]
    [TemplatePart(Name = "PART_PopOutButton", Type = typeof(Button))]
    [TemplatePart(Name = "PART_ResetFocusButton", Type = typeof(Button))]
    [TemplatePart(Name = "PART_PageTextBlock", Type = typeof(TextBlock))]
    [TemplatePart(Name = "PART_PageNotFoundGrid", Type = typeof(Grid))]
    public class ReadOnlyEditorControl : UserControl
    {
        private Grid? _PageNotFoundGrid;
        private ContentControl? _EditorContentControl;
        private TextBlock? _PageTextBlock;
        private Button? _PopOutButton;
        private Button? _ResetFocusButton;

        private readonly Point _DefaultPoint = new(1000, 500);

        private const int _OffsetX = 500;
        private const int _OffsetY = 250;

        private bool _InitialLoadFinished = false;
        private EditorItemCache? _LoadedCacheTemp = null;
        private clsCacheBase? _CacheTemp = null;

        private EditorWorkspace? _EditorWorkspace = null;
        private EditorPage? _SelectedPage = null;

        public delegate void MacroItemEventHandler(string macroItemIdentifier);

        public static readonly DependencyProperty AllowPopOutProperty =
            DependencyProperty.Register(nameof(AllowPopOut), typeof(bool), typeof(ReadOnlyEditorControl),
                new PropertyMetadata(true, AllowPopOutPropertyChanged));

        public static readonly DependencyProperty FocusedEditorItemIdentifierProperty =
            DependencyProperty.Register(nameof(FocusedEditorItemIdentifier), typeof(string), typeof(ReadOnlyEditorControl),
                new PropertyMetadata(string.Empty, FocusedEditorItemIdentifierPropertyChanged));

        public static readonly DependencyProperty SimulationDefinitionProperty =
            DependencyProperty.Register(nameof(SimulationDefinition), typeof(SimulationDefinitionDTO), typeof(ReadOnlyEditorControl),
                new PropertyMetadata(null, SimulationDefinitionPropertyChanged));

        public static readonly DependencyProperty WorkspaceManagerProperty =
            DependencyProperty.Register(nameof(WorkspaceManager), typeof(ReadOnlyWorkspaceManager), typeof(ReadOnlyEditorControl),
                new PropertyMetadata(null, WorkspaceManagerPropertyChanged));

        public event MacroItemEventHandler? MacroItemDoubleClicked;

        public void RaiseMacroItemDoubleClicked(string macroItemIdentifier)
        {
            MacroItemDoubleClicked?.Invoke(macroItemIdentifier);
        }

        public bool AllowPopOut
        {
            get { return (bool)GetValue(AllowPopOutProperty); }
            set { SetValue(AllowPopOutProperty, value); }
        }
        private static void AllowPopOutPropertyChanged(DependencyObject? d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is not bool allowPopOut || d is not ReadOnlyEditorControl control || control._PopOutButton is null)
                return;

            if (allowPopOut)
                control._PopOutButton.Visibility = Visibility.Visible;
            else
                control._PopOutButton.Visibility = Visibility.Collapsed;
        }

        public string FocusedEditorItemIdentifier
        {
            get => (string)GetValue(FocusedEditorItemIdentifierProperty);
            set => SetValue(FocusedEditorItemIdentifierProperty, value);
        }

        private static async void FocusedEditorItemIdentifierPropertyChanged(DependencyObject? d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is not string targetIdentifier || d is not ReadOnlyEditorControl control)
                return;

            await control.ZoomToElementById(targetIdentifier);
        }

        public SimulationDefinitionDTO SimulationDefinition
        {
            get => (SimulationDefinitionDTO)GetValue(SimulationDefinitionProperty);
            set => SetValue(SimulationDefinitionProperty, value);
        }
        private static async void SimulationDefinitionPropertyChanged(DependencyObject? d, DependencyPropertyChangedEventArgs e)
        {
            // Only the first successful load is triggered by property changes; later changes to
            // the definition are ignored once _InitialLoadFinished is set.
            if (e.NewValue is not SimulationDefinitionDTO definition || d is not ReadOnlyEditorControl control || control._InitialLoadFinished)
                return;

            await control.LoadEditor();
        }

        public ReadOnlyWorkspaceManager WorkspaceManager
        {
            get => (ReadOnlyWorkspaceManager)GetValue(WorkspaceManagerProperty);
            set => SetValue(WorkspaceManagerProperty, value);
        }
        /// <summary>
        /// Either this property or SimulationDefinition may be set first; LoadEditor needs both, so
        /// each change retries until one attempt succeeds.
        /// </summary>
        private static async void WorkspaceManagerPropertyChanged(DependencyObject? d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is not ReadOnlyWorkspaceManager manager || d is not ReadOnlyEditorControl control || control._InitialLoadFinished)
                return;

            await control.LoadEditor();
        }

        public ReadOnlyEditorControl()
        {
            
        }
        
        /// <summary>
        /// LoadEditor is also called here because template parts are needed by LoadPage, and
        /// property-change loads that ran before the template was applied returned early without
        /// setting _InitialLoadFinished.
        /// </summary>
        public override async void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            if (Template.FindName("PART_EditorContentControl", this) is ContentControl editorContentControl)
                _EditorContentControl = editorContentControl;

            if (Template.FindName("PART_PageNotFoundGrid", this) is Grid pageNotFoundGrid)
                _PageNotFoundGrid = pageNotFoundGrid;
            
            if (Template.FindName("PART_ResetFocusButton", this) is Button resetFocusButton)
            {
                _ResetFocusButton = resetFocusButton;
                _ResetFocusButton.Click += ResetFocusButton_Click;
            }

            if (Template.FindName("PART_PopOutButton", this) is Button popOutButton)
            {
                _PopOutButton = popOutButton;

                if (AllowPopOut)
                    _PopOutButton.Visibility = Visibility.Visible;
                else
                    _PopOutButton.Visibility = Visibility.Collapsed;

                _PopOutButton.Click += PopOutButton_Click;
            }

            if (Template.FindName("PART_PageTextBlock", this) is TextBlock pageTextBlock)
                _PageTextBlock = pageTextBlock;

            await LoadEditor();
        }

        /// <summary>
        /// Zooms the editor viewport to a target item identified by its identifier.
        /// </summary>
        /// <remarks>
        /// The method first resets the current zoom level quickly to start from a clean state.
        /// It then sanitizes the identifier and tries to find the item first on the currently
        /// loaded page. If <paramref name="tryPageChange"/> is enabled and no match can be found
        /// on the current page, it attempts to switch to the page containing the target item.
        /// If no valid target can be resolved, the viewport falls back to the default zoom point.
        /// </remarks>
        /// <param name="macroItemIdentifier">
        /// The identifier of the macro item that should be focused. Can be <see langword="null"/>
        /// or empty if no specific item should be centered.
        /// </param>
        /// <param name="tryPageChange">
        /// Determines whether the method is allowed to automatically navigate to the page that
        /// contains the requested item if that item is not part of the currently displayed page.
        /// </param>
        private async Task ZoomToElementById(string? macroItemIdentifier, bool tryPageChange = true)
        {
            // The zoom is reset first so every target point is applied from the same starting
            // state, whichever page or zoom was active before.
            _EditorWorkspace?.ResetZoomFast();

            if (SimulationDefinition is null || macroItemIdentifier.IsNullOrEmpty())
            {
                ZoomTo(_DefaultPoint, 0.7);
                return;
            }

            // Identifiers may arrive with a "model_" prefix and surrounding whitespace, while page
            // caches and item names store the bare name, so both are stripped before any
            // comparison.
            var trimmedIdentifier = macroItemIdentifier.Trim();
            macroItemIdentifier = trimmedIdentifier.StartsWith("model_", StringComparison.Ordinal) ? trimmedIdentifier["model_".Length..] : trimmedIdentifier;

            if (tryPageChange)
            {
                // When another page is loaded, zooming is not done here: the new workspace's
                // Loaded handler zooms to FocusedEditorItemIdentifier once its items exist.
                var newPageWasLoaded = await TryLoadPage(macroItemIdentifier);
                if (newPageWasLoaded)
                    return;
            }

            // If the item is on no page, or already on the current one, this searches the current
            // page; when nothing matches, the viewport stays at the reset zoom rather than the
            // default point.
            ZoomToElementInCurrentPageByIdentifier(macroItemIdentifier);
        }

        /// <summary>
        /// Searches the currently displayed workspace for a matching macro item
        /// and focuses the viewport on its center position.
        /// </summary>
        /// <remarks>
        /// The method supports both image-based macro items and generic macro items.
        /// Once a matching element is found, the current page coordinates are converted
        /// into a viewport point by adding the known page offset and the visual center
        /// of the item.
        /// </remarks>
        /// <param name="macroItemIdentifier">
        /// The identifier of the macro item to focus. The value must already be sanitized
        /// before calling this method.
        /// </param>
        private void ZoomToElementInCurrentPageByIdentifier(string macroItemIdentifier)
        {
            if (_EditorWorkspace is null)
                return;

            foreach (var child in _EditorWorkspace.ContentGrid.Children)
            {
                // ImageMacroItem is tested before MacroItem and always ends with continue, so
                // image items are never matched by the generic branch below.
                if (child is ImageMacroItem imageMacroItem)
                {
                    if (imageMacroItem.GeneratedSName == macroItemIdentifier &&
                        imageMacroItem.Data is not null)
                    {
                        var coordinates = imageMacroItem.Data.Coordinates;

                        // Item coordinates are page-relative; adding the fixed offsets and half
                        // the item size gives the item centre in viewport space, e.g. coordinates
                        // (100, 40) with a 200x80 item give (100+500+100, 40+250+40) = (700, 330).
                        var responseFocusPoint = new Point(
                            coordinates.Item1 + _OffsetX + imageMacroItem.ActualWidth / 2,
                            coordinates.Item2 + _OffsetY + imageMacroItem.ActualHeight / 2);

                        ZoomTo(responseFocusPoint, 0.9);
                        return;
                    }

                    continue;
                }

                if (child is MacroItem macroItem &&
                    macroItem.GeneratedSName == macroItemIdentifier &&
                    macroItem.Data is not null)
                {
                    var coordinates = macroItem.Data.Coordinates;

                    var responseFocusPoint = new Point(
                        coordinates.Item1 + _OffsetX + macroItem.ActualWidth / 2,
                        coordinates.Item2 + _OffsetY + macroItem.ActualHeight / 2);

                    ZoomTo(responseFocusPoint, 0.9);
                    return;
                }
            }
        }

        /// <summary>
        /// Checks whether the requested macro item belongs to another page and, if so,
        /// loads that page before attempting to focus the item again.
        /// </summary>
        /// <remarks>
        /// The method iterates through all available simulation pages and inspects their
        /// cached macro data. If a macro with the requested identifier is found on a page
        /// that differs from the currently selected page, that page is loaded into the editor.
        /// </remarks>
        /// <param name="macroItemIdentifier">
        /// The identifier of the macro item to search for across all available pages.
        /// </param>
        /// <returns>
        /// <see langword="true"/> if a different page containing the requested item was found
        /// and successfully loaded; otherwise, <see langword="false"/>.
        /// </returns>
        private async Task<bool> TryLoadPage(string macroItemIdentifier)
        {
            if (SimulationDefinition is null || WorkspaceManager is null || _EditorWorkspace is null || _SelectedPage is null)
                return false;

            foreach (var page in SimulationDefinition.Pages)
            {
                if (page.EditorItemCache is null)
                    continue;

                foreach (var macro in page.EditorItemCache.MacroData)
                {
                    // The first page whose cache holds the identifier decides the result, even
                    // when later pages also contain it.
                    if (macro.MacroSName != macroItemIdentifier)
                        continue;

                    var newPageToLoad = WorkspaceManager.PageService.AvailablePages.FirstOrDefault(x => x.PageId == page.ID);
                    if (newPageToLoad is null)
                        return false;

                    // Returning false for the current page lets the caller fall through to zooming
                    // on the page already shown.
                    if (newPageToLoad.PageId == _SelectedPage.PageId)
                        return false;

                    await LoadPage(newPageToLoad);
                    return true;
                }
            }

            return false;
        }

        private void ZoomTo(Point newPoint, double zoomFactor)
        {
            if (_EditorWorkspace is null)
                return;

            _EditorWorkspace.ZoomAndMoveTo(newPoint, zoomFactor);
        }

        private async Task LoadEditor()
        {
            if (SimulationDefinition is null)
                return;
            
            InitialiseSimonCache();
            // The landing page is only loaded when the definition has at least one page and a
            // workspace manager is set.
            var finished = await TryInitialiseEditor(SimulationDefinition);
            if (finished)
                finished = await InitialiseEditorLandingPage();

            // A load that was already completed is never overridden by a later call, so the
            // buttons are not hidden again by a failed retry.
            if (_InitialLoadFinished)
                return;

            _InitialLoadFinished = finished;
            // This shows the pop-out button when loading finished and AllowPopOut is set.
            SetButtonVis(finished);
        }

        private void SetButtonVis(bool finishedLoading)
        {
            if (_ResetFocusButton is null || _PopOutButton is null)
                return;

            if (!finishedLoading)
            {
                _PopOutButton.Visibility = Visibility.Collapsed;
                _ResetFocusButton.Visibility = Visibility.Collapsed;
            }
            else
            {
                _PopOutButton.Visibility = AllowPopOut ? Visibility.Visible : Visibility.Collapsed;
                _ResetFocusButton.Visibility = Visibility.Visible;
            }
        }

        private async Task<bool> TryInitialiseEditor(SimulationDefinitionDTO definition)
        {
            if (definition.Pages is null || definition.Pages.Count <= 0 || WorkspaceManager is null)
                return false;

            await Task.CompletedTask;
            return true;
        }

        private async Task<bool> InitialiseEditorLandingPage()
        {
            if (WorkspaceManager is null)
                return false;

            // A page headed exactly "Landing page" is preferred; otherwise the first available
            // page is used.
            EditorPage? pageToLoad = WorkspaceManager.PageService.AvailablePages.FirstOrDefault(x => x.PageHeader == "Landing page");
            pageToLoad ??= WorkspaceManager.PageService.AvailablePages.FirstOrDefault();

            if (pageToLoad is null && _PageNotFoundGrid is not null)
                _PageNotFoundGrid.Visibility = Visibility.Visible;

            // A null page makes LoadPage return false, yet this still reports success, so the
            // initial load counts as finished with only the not-found grid shown.
            await LoadPage(pageToLoad);
            return true;
        }

        private async Task<bool> LoadPage(EditorPage? page)
        {
            if (page is null || _EditorContentControl is null || WorkspaceManager is null || _PageTextBlock is null)
                return false;

            // The two flags passed to LoadPageContent are kept as they stand; a null result leaves
            // the previous page, workspace and caches untouched.
            page.LoadedCache = await WorkspaceManager.PageService.LoadPageContent(page, false, true);
            if (page.LoadedCache is null)
                return false;

            var messenger = WorkspaceManager.Messenger;
            var cache = WorkspaceManager.Cache;
            var configuration = WorkspaceManager.Configuration;
            var imageHandler = WorkspaceManager.ImageHandlerService;
            var loadedCache = page.LoadedCache;

            EditorWorkspace workspace = new EditorWorkspace(CurrentEditorMode.OnlyRead)
            {
                ControlMessenger = messenger,
                DialogService = new EmptyDialogService(messenger),
                PageService = WorkspaceManager.PageService,
            };

            await workspace.GenerateWorkspaceItems(loadedCache, cache, WorkspaceManager.EditorItemServiceManager,
                WorkspaceManager.CacheService, configuration, imageHandler);

            // Both handlers are attached after items are generated and before the workspace is
            // placed in the content control, so Loaded cannot fire before it is subscribed.
            workspace.Loaded += Workspace_Loaded;
            workspace.MacroItemDoubleClicked += Workspace_MacroItemDoubleClicked;

            // Replacing Content drops the previous workspace from view; its double-click handler
            // stays attached to it.
            _EditorContentControl.Content = workspace;
            _EditorWorkspace = workspace;
            _LoadedCacheTemp = loadedCache;
            _CacheTemp = cache;
            _SelectedPage = page;

            // _SelectedPage was just set to a non-null page, so the page label is always shown
            // here.
            if (_SelectedPage is not null)
            {
                _PageTextBlock.Visibility = Visibility.Visible;
                _PageTextBlock.Text = $"Page: {_SelectedPage.PageHeader}";
            }
            else
                _PageTextBlock.Visibility = Visibility.Collapsed;

            return true;
        }

        /// <summary>
        /// Connections and visibility fixes wait for Loaded because they work on the generated
        /// items once the workspace is in the visual tree; the handler detaches itself so a later
        /// reload of the same workspace does not build connections twice.
        /// </summary>
        private async void Workspace_Loaded(object sender, RoutedEventArgs e)
        {
            // Reads the page cache and global cache stored by LoadPage, so if a newer page was
            // loaded before this fires, the newest page's data is used.
            if (sender is not EditorWorkspace workspace || _CacheTemp is null || _LoadedCacheTemp is null)
                return;

            workspace.Loaded -= Workspace_Loaded;

            var triggerMacros = GetTriggerMacros(_LoadedCacheTemp, _CacheTemp);
            await workspace.GenerateIOConnections(_LoadedCacheTemp, triggerMacros);
            EnsureAllItemsVisibleAndHoverableForReadonlyEditor(workspace);

            // Zooming runs only after connections exist and items are shown, so the focus point
            // uses the laid-out ActualWidth and ActualHeight of the items.
            await ZoomToElementById(FocusedEditorItemIdentifier);
        }

        private void Workspace_MacroItemDoubleClicked(string macroItemIdentifier)
        {
            RaiseMacroItemDoubleClicked(macroItemIdentifier);
        }
        
        private async void ResetFocusButton_Click(object sender, RoutedEventArgs e)
        {
            await ZoomToElementById(FocusedEditorItemIdentifier);
        }

        private void PopOutButton_Click(object sender, RoutedEventArgs e)
        {
            if (WorkspaceManager is null || SimulationDefinition is null)
                return;

            // The pop-out window receives the same definition, manager and focused identifier so
            // it can open at the same item.
            var message = new ReadOnlyEditorControlMessage(SimulationDefinition, WorkspaceManager, FocusedEditorItemIdentifier);
            WorkspaceManager.Messenger.Send(message);
        }

        /// <summary>
        /// Populates the globally cached generator-related collections with the macros,
        /// macro templates, and data configurations provided by the workspace cache service.
        /// </summary>
        /// <remarks>
        /// This method must only be called after the workspace manager instance has been initialized,
        /// because it relies on <c>WorkspaceManager</c> to access the cache and cache service.
        /// </remarks>
        private void InitialiseSimonCache()
        {
            if (WorkspaceManager is null)
                return;

            var cacheService = WorkspaceManager.CacheService;
            var cache = WorkspaceManager.Cache;

            // Each list is cleared before filling so repeated loads do not duplicate entries in
            // the shared cache.
            cache.CachedMacros.Clear();
            cache.CachedMacros.AddRange(cacheService.Macros);

            cache.CachedMacroVorlagen.Clear();
            cache.CachedMacroVorlagen.AddRange(cacheService.MacroTemplates);

            cache.NewDKCacheDictionary.Clear();

            // TryAdd keeps the first data configuration for a duplicate sName and silently skips
            // the rest.
            foreach (var dataKonfig in cacheService.DataKonfigs)
            {
                cache.NewDKCacheDictionary.TryAdd(dataKonfig.sName, dataKonfig);
            }
        }
        
        /// <summary>
        /// The read-only view forces every macro and annotation item fully visible, opaque and
        /// hit-testable, whatever state the generated items started in, so hovering and
        /// double-clicks work on all of them.
        /// </summary>
        private static void EnsureAllItemsVisibleAndHoverableForReadonlyEditor(EditorWorkspace workspace)
        {
            var macroItems = workspace.ContentGrid.Children;
            var annotationItems = workspace.AnnotationGrid.Children;

            foreach (var item in macroItems)
            {
                if (item is not EditorWorkspaceItem macroItem)
                    continue;

                macroItem.Visibility = Visibility.Visible;
                macroItem.IsHitTestVisible = true;
                macroItem.Opacity = 1.0;
            }

            foreach (var item in annotationItems)
            {
                if (item is not EditorWorkspaceItem annotationItem)
                    continue;

                annotationItem.Visibility = Visibility.Visible;
                annotationItem.IsHitTestVisible = true;
                annotationItem.Opacity = 1.0;
            }
        }
        
        /// <summary>
        /// Trigger macro data is derived from the page cache and global cache and is needed before
        /// IO connections can be generated.
        /// </summary>
        private static List<DataKonfigTriggerMacro> GetTriggerMacros(EditorItemCache itemCache,
            clsCacheBase cache)
        {
            EditorItemCacheManagerWpf itemCacheManager = new(itemCache);
            EditorResultEvaluator resultEvaluator = new(cache, itemCacheManager);
            return resultEvaluator.CreateCustomTriggerMacroData();
        }
    }
}
