/*
 * Builds the cup customizer and the gallery scenes: the customizer gets one paged strip per cup
 * part with its lock image and previous and next buttons, and the gallery gets its grid, remove
 * and edit buttons and sounds, all wired into their managers by field name. The button and image
 * templates are kept in static fields and made through Host.Prefab only on first read, so
 * rebuilding a scene reuses them. Some fields are set after the component is added because their
 * values (snaps, contents, locks, buttons) are only made later in the method.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using static Build;

/// <summary>The cup customizer and its gallery.</summary>
public static partial class Scenes
{
    /// <summary>
    /// Each stays null until its property below is first read; after that the cached template is
    /// returned.
    /// </summary>
    private static GameObject pieceImage;
    private static Button cupButton, addButton;
    /// <summary>
    /// Shared by all three strips: the first pass of the loop makes it through ??= and the Middle
    /// and Bottom locks reuse the same sprite.
    /// </summary>
    private static Sprite lockSprite;

    /// <summary>A page of a piece strip: the piece's image.</summary>
    private static GameObject PieceImage => pieceImage ??= Host.Prefab(() => Image(Obj("PieceImage")).gameObject);

    /// <summary>A gallery cup: its image and, as child 0, the selection highlight (off).</summary>
    private static Button CupButton => cupButton ??= Host.Prefab(() =>
    {
        var button = Button("CupButton", null);
        Image(Obj("Highlight", button.transform), GameAssets.Placeholder("Highlight", new Color(1, 1, 0))).gameObject.SetActive(false);
        return button;
    });

    private static Button AddButton => addButton ??= Host.Prefab(() => Button("AddCup", null, null, "+"));

    private static void CustomizationMenu()
    {
        var canvas = Obj("CustomizationCanvas");
        var ui = Add<CustomizationUIManager>(canvas, ("gameSelectionSound", Sound("UI/GameSelection")),
            ("changePotPieceSound", Sound("Customization/ChangePiece")), ("savePotSound", Sound("Customization/SavePot")),
            ("_imageMold", PieceImage));
        Add<HubNavigation>(canvas, ("gameSelectionSound", Sound("UI/GameSelection")));
        // The field names come from the part name: "Top" gives _topPieces, _contentTop and
        // _imageTopLock, and Set throws ArgumentException if CustomizationUIManager has no field
        // with that name.
        foreach (var part in new[] { "Top", "Middle", "Bottom" })
        {
            var strip = Obj(part + "Pieces", canvas.transform);
            var content = Obj("Content", strip.transform);
            var snap = Add<HorizontalScrollSnap>(strip, ("content", content.transform));
            var lockImage = Obj(part + "Lock", strip.transform);
            Image(lockImage, lockSprite ??= GameAssets.Placeholder("Lock", new Color(0.5f, 0.5f, 0.5f)));
            // The lambdas capture this pass's own snap, so each Prev and Next pair pages only its
            // own strip.
            Button(part + "Prev", canvas.transform, () => ui.MovePrevScreen(snap));
            Button(part + "Next", canvas.transform, () => ui.MoveNextScreen(snap));
            Set(ui, "_" + part.ToLowerInvariant() + "Pieces", snap);
            Set(ui, "_content" + part, content);
            Set(ui, "_image" + part + "Lock", lockImage);
        }
        // The Save button's click goes straight to ui.SaveCup as a method group, and the same
        // button is stored on the manager.
        Set(ui, "_saveButtton", Button("Save", canvas.transform, ui.SaveCup));
        Button("Gallery", canvas.transform, () => ui.GoToGallery("Gallery"));
        Button("MainMenu", canvas.transform, () => ui.GoToMainMenu("Hub"));
        EventSystem();
    }

    private static void Gallery()
    {
        var canvas = Obj("GalleryCanvas");
        var gallery = canvas.AddComponent<CupGalleryUI>();
        var navigation = Add<HubNavigation>(canvas, ("gameSelectionSound", Sound("UI/GameSelection")));
        var remove = Button("Remove", canvas.transform, gallery.DeleteCup);
        // EditCup runs before LoadScene is asked to change scene.
        var edit = Button("Edit", canvas.transform, () =>
        {
            gallery.EditCup();
            navigation.LoadScene("CustomizationMenu");
        });
        // Both start non-interactive; the gallery holds them through _buttonRemove and
        // _buttonEdit.
        remove.interactable = edit.interactable = false;
        Set(gallery, "deleteSound", Sound("Gallery/Delete"));
        Set(gallery, "selectSound", Sound("Gallery/Select"));
        Set(gallery, "_buttonMold", CupButton);
        Set(gallery, "_buttonAddMold", AddButton);
        Set(gallery, "_buttonRemove", remove);
        Set(gallery, "_buttonEdit", edit);
        Set(gallery, "_gridListContent", Obj("CupGrid", canvas.transform));
        HubButton("Back", canvas.transform, false, n => n.ReturnHub());
        // EventSystem() returns the component it creates, so the gallery is given the scene's own
        // event system.
        Set(gallery, "_eventSystem", EventSystem());
    }
}
