/*
 * Holds a building's chosen material and color indices and applies the matching texture from
 * BuildsMaterialManager.materialsList to both _TopTexture and _SideTexture on every renderer. Both
 * indices are saved in the GardenItem's ES3 file under keys built from the item's name and build
 * id. The Preview methods swap textures and tint _HighlightColor temporarily without touching the
 * stored indices. The Reset methods clear the tint and reapply the stored choice through
 * UpdateTextures. SetNewMaterial and SetNewColor commit a choice: they change the indices, clear
 * the tint and reset the extra-materials UI.
 */
using EasyBuildSystem.Features.Runtime.Buildings.Part;
using UnityEngine;

public class BuildCustomizer : MonoBehaviour
{
	public GardenItem gardenItem;

	[Space(42)]
	public Renderer[] models;
	public FootstepsDoSound[] footstepsDoSounds;

	[Space(42)]
	public int materialIndex;
	public int materialColorIndex;

	[Space(42)]
	public Color highlightColor;
	public Color highlightColorCantBuy;

	/// <summary>
	/// Both flags are set to true by the Preview methods and cleared by the Reset methods.
	/// ResetPreviewNewColor clears only the color flag.
	/// </summary>
	[HideInInspector] public bool inPreview;
	[HideInInspector] public bool inColorPreview;

	public void SetNewMaterial(int _materialIndex, int _footstepsSoundIndex)
	{
		materialIndex = _materialIndex;
		// The color index points into the selected material's materialsTextureList, so it restarts
		// at that material's first entry.
		materialColorIndex = 0;

		UpdateTextures();

		for (int i = 0; i < models.Length; i++)
		{
			// Renderer.material gives each renderer its own material instance, so the tint change
			// stays on this build only. A fully transparent color turns the highlight off.
			models[i].material.SetColor("_HighlightColor", new Color(0, 0, 0, 0));
		}

		for (int f = 0; f < footstepsDoSounds.Length; f++)
		{
			footstepsDoSounds[f].footstepsSoundsIndex = _footstepsSoundIndex;
		}

		UI_BuildsMaterialsExtraManager.instance.ResetExtraMaterials();
	}

	public void SetNewColor(int _materialColorIndex)
	{
		materialColorIndex = _materialColorIndex;

		UpdateTextures();

		for (int i = 0; i < models.Length; i++)
		{
			models[i].material.SetColor("_HighlightColor", new Color(0, 0, 0, 0));
		}

		UI_BuildsMaterialsExtraManager.instance.ResetExtraMaterials();
	}

	public void SaveData()
	{
		// For example, IG_NAME "Wall" with build id 7 gives the key
		// "Wall7build_Customizer_materialIndex".
		gardenItem.es3File.Save<int>(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + "build_Customizer_materialIndex", materialIndex);
		gardenItem.es3File.Save<int>(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + "build_Customizer_materialColorIndex", materialColorIndex);
	}

	public void LoadData()
	{
		// Only the material key is checked, and SaveData always writes both keys together. When
		// the key is absent, the serialized indices stay and the textures are not reapplied.
		if (gardenItem.es3File.KeyExists(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + "build_Customizer_materialIndex"))
		{
			materialIndex = gardenItem.es3File.Load<int>(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + "build_Customizer_materialIndex");
			materialColorIndex = gardenItem.es3File.Load<int>(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + "build_Customizer_materialColorIndex");

			// Here the footstep index comes from the loaded material, whereas SetNewMaterial
			// receives it as an argument.
			BuildsMaterialInfo _materialLoaded = BuildsMaterialManager.instance.materialsList[materialIndex];

			for (int f = 0; f < footstepsDoSounds.Length; f++)
			{
				footstepsDoSounds[f].footstepsSoundsIndex = _materialLoaded.footstepsSoundIndex;
			}
			UpdateTextures();
		}
	}

	private void UpdateTextures()
	{
		// Both indices must be in range: materialIndex for materialsList, and materialColorIndex
		// for that material's texture list.
		Texture2D _selectedTexture = BuildsMaterialManager.instance.materialsList[materialIndex].materialsTextureList[materialColorIndex];

		for (int i = 0; i < models.Length; i++)
		{
			models[i].material.SetTexture("_TopTexture", _selectedTexture);
			models[i].material.SetTexture("_SideTexture", _selectedTexture);
		}
	}

	public bool PreviewNewMaterial(int _previewMatIndex, bool _canBuy)
	{
		// Returns false and changes nothing when previewing the material already applied;
		// otherwise it returns true after applying the preview.
		if (materialIndex == _previewMatIndex)
		{
			return false;
		}

		inPreview = true;

		for (int i = 0; i < models.Length; i++)
		{
			// The tint shows whether the previewed material can be bought.
			if (_canBuy)
			{
				models[i].material.SetColor("_HighlightColor", highlightColor);
			}
			else
			{
				models[i].material.SetColor("_HighlightColor", highlightColorCantBuy);
			}
		}

		// A material preview always shows the first color variant of that material.
		Texture2D _selectedTexture = BuildsMaterialManager.instance.materialsList[_previewMatIndex].materialsTextureList[0];

		for (int i = 0; i < models.Length; i++)
		{
			models[i].material.SetTexture("_TopTexture", _selectedTexture);
			models[i].material.SetTexture("_SideTexture", _selectedTexture);
		}

		return true;
	}

	public void PreviewNewColor(int _previewColorIndex)
	{
		if (materialColorIndex == _previewColorIndex)
		{
			return;
		}

		// A material without canRecolor shows no preview and sets no key tip.
		if (BuildsMaterialManager.instance.materialsList[materialIndex].canRecolor)
		{
			inColorPreview = true;

			Texture2D _selectedTexture = BuildsMaterialManager.instance.materialsList[materialIndex].materialsTextureList[_previewColorIndex];

			for (int i = 0; i < models.Length; i++)
			{
				models[i].material.SetTexture("_TopTexture", _selectedTexture);
				models[i].material.SetTexture("_SideTexture", _selectedTexture);
			}

			InteractManager.instance.SetKeyTips("Change color", "Click", "", "", "", "");
		}
	}

	/// <summary>
	/// Unlike PreviewNewColor, this skips the canRecolor check and tints the model as well.
	/// </summary>
	public void PreviewDefaultColor(int _previewColorIndex)
	{
		if (materialColorIndex == _previewColorIndex)
		{
			return;
		}

		inColorPreview = true;

		for (int i = 0; i < models.Length; i++)
		{
			models[i].material.SetColor("_HighlightColor", highlightColor);
		}

		Texture2D _selectedTexture = BuildsMaterialManager.instance.materialsList[materialIndex].materialsTextureList[_previewColorIndex];

		for (int i = 0; i < models.Length; i++)
		{
			models[i].material.SetTexture("_TopTexture", _selectedTexture);
			models[i].material.SetTexture("_SideTexture", _selectedTexture);
		}

		InteractManager.instance.SetKeyTips("Remove color", "Click", "", "", "", "");
	}

	public void ResetPreviewNewMaterial()
	{
		inPreview = false;
		inColorPreview = false;

		for (int i = 0; i < models.Length; i++)
		{
			models[i].material.SetColor("_HighlightColor", new Color(0, 0, 0, 0));
		}

		UpdateTextures();
	}

	/// <summary>
	/// This leaves inPreview as it is, so a material preview flag survives a color reset.
	/// </summary>
	public void ResetPreviewNewColor()
	{
		inColorPreview = false;

		for (int i = 0; i < models.Length; i++)
		{
			models[i].material.SetColor("_HighlightColor", new Color(0, 0, 0, 0));
		}

		UpdateTextures();
	}
}
