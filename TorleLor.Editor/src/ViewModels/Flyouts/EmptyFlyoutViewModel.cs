/*
 * Flyout view model whose only change from its base is reporting the Empty menu type.
 */
namespace TorleLor.Editor.ViewModels.Flyouts
{
	#region Using Directives

	using TorleLor.Editor.Enums.Flyout;

	#endregion

	public class EmptyFlyoutViewModel : ItemMenuFlyoutViewModel
	{
		public override EditorItemFlyoutMenuType FlyoutMenuType => EditorItemFlyoutMenuType.Empty;
	}
}
