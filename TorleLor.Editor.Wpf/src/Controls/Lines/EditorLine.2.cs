/*
 * Provides the shared base for editor connection lines. Once the control is loaded, it links its
 * context menu's open and close events to IsContextMenuOpen and sets IsMenuVisible from
 * GetIsMenuVisibleValue. SetStatus maps an editor status to bullet handling, and derived lines
 * call it first and then add their own visuals. Each subclass must supply hit testing for a point,
 * a circle and a rectangle.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using PrinoMex_CommonControls.WPF.Models;
using TorleLor.Editor.TestHelper;

namespace TorleLor.Editor.Controls.Lines;

/// <summary>
/// Base for a connecting line in the editor.
/// It contains the context menu and basic functionality for such lines.
/// </summary>
public abstract partial class EditorLine
{
    /// <summary>
    /// Constructor for an editor line.
    /// </summary>
    protected EditorLine()
    {
        // This work waits for Loaded because a derived class's InitializeComponent runs after this
        // base constructor, so its XAML context menu is not assigned yet at this point.
        this.Loaded += (_, _) =>
        {
            if (this.ContextMenu != null)
            {
                this.ContextMenu.Opened += (_, _) => IsContextMenuOpen = true;
                this.ContextMenu.Closed += (_, _) => IsContextMenuOpen = false;
            }

            IsMenuVisible = GetIsMenuVisibleValue(HasTestHelperProperties);
        };
    }

    /// <summary>
    /// Sets the status
    /// </summary>
    public virtual void SetStatus(PrinoMex_Classes.EditorItemStatus status)
    {
        // Idle and Hover both reset the bullets, while Selected removes hidden bullets 0 and 1.
        // Any other status leaves the bullets unchanged.
        switch (status)
        {
            case PrinoMex_Classes.EditorItemStatus.Idle:
                ResetBullets();
                break;
            case PrinoMex_Classes.EditorItemStatus.Hover:
                ResetBullets();
                break;
            case PrinoMex_Classes.EditorItemStatus.Selected:
                RemoveHiddenBullet(0);
                RemoveHiddenBullet(1);
                break;
        }
    }

    /// <summary>
    /// Checks if the line is hit by a specific point.
    /// </summary>
    public abstract bool IsHitByPoint(Point hitTestPoint);

    /// <summary>
    /// Checks if the line is hit by a circle collision.
    /// </summary>
    public abstract bool IsHitByCircle(CircleCollider collisionItem);

    /// <summary>
    /// Checks if the line is hit by a rectangle.
    /// </summary>
    public abstract bool IsHitByRect(Rect collisionItem);
}
