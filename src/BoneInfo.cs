/*
 * Rebinds this SkinnedMeshRenderer to bone Transforms stored on its parent's SaveBoneTrf, using a
 * comma-separated list of indices into that array.
 */
using System.Collections.Generic;
using UnityEngine;

public class BoneInfo : MonoBehaviour
{
   
    public string boneindex;
    public string Root_Bone;

    SkinnedMeshRenderer render;

    List<Transform> bones = new List<Transform>();


    void Start()
    {

        string[] bone_index_str = boneindex.Split(',');

        Transform bone_parent = transform.parent;

        SaveBoneTrf savebonetrf = bone_parent.GetComponent<SaveBoneTrf>();

        Transform[] bone_save_root_ts = null;

        if (savebonetrf != null)
        {
            bone_save_root_ts = savebonetrf.m_bonetrf;
        }

        render = gameObject.GetComponent<SkinnedMeshRenderer>();

        foreach (string str in bone_index_str)
        {

            // Skips empty entries, so a trailing comma as in "0,4,7," is tolerated.
            if (string.IsNullOrEmpty(str)) continue;
        
            int index = int.Parse(str);

       
            // The order of the list becomes the renderer's bone order, which has to match the
            // order the mesh's bone weights were built against.
            bones.Add(bone_save_root_ts[index]);
        }

        render.bones = bones.ToArray();

    
        // Root_Bone is a single index into the same SaveBoneTrf array.
        int root_bone_index = int.Parse(Root_Bone);

        render.rootBone = bone_save_root_ts[root_bone_index];
    }

}
