using UnityEngine;

namespace Start
{
    /// <summary>The game's plainest content, made with the real classes: prefabs live under an inactive root that survives scene loads.</summary>
    public static class Content
    {
        static Transform prefabs;
        static Block[] biomeBlocks;

        public static Transform Prefabs
        {
            get
            {
                if (prefabs == null)
                {
                    var root = new GameObject("Prefabs");
                    root.SetActive(false);
                    Object.DontDestroyOnLoad(root);
                    prefabs = root.transform;
                }
                return prefabs;
            }
        }

        /// <summary>A prefab: an object under the inactive root, so it neither wakes nor is found in the scene.</summary>
        public static GameObject Prefab(string name, params System.Type[] components)
        {
            var go = new GameObject(name, components);
            go.transform.SetParent(Prefabs, false);
            return go;
        }

        /// <summary>One ground block per biome.</summary>
        public static Block[] BiomeBlocks
        {
            get
            {
                if (biomeBlocks == null)
                {
                    Block block = Prefab("Block_Grass", typeof(MeshFilter), typeof(MeshRenderer), typeof(BoxCollider), typeof(Block)).GetComponent<Block>();
                    block.gameObject.layer = LayerMask.NameToLayer("Solid");
                    block.GetComponent<MeshRenderer>().sharedMaterial = block.mat = new Material((Shader)null) { name = "Grass" };
                    block.spawnGrass = false;
                    block.GetComponent<BoxCollider>().center = new Vector3(0, 0.5f, 0);
                    new GameObject("Top").transform.SetParent(block.transform, false);
                    biomeBlocks = new[] { block };
                }
                return biomeBlocks;
            }
        }
    }
}
