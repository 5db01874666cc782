/*
 * Drives crop growth on a fixed period: every secsToDoTick seconds it calls AddTicks on each
 * registered plot that is active and enabled. Plots join and leave the list through AddCropPlot
 * and RemoveCropPlot.
 */
using System.Collections.Generic;
using UnityEngine;

public class CropsTimeManager : MonoBehaviour
{


    public int secsToDoTick = 2;

    public List<Build_CropPlot> build_CropPlots = new List<Build_CropPlot>();


    float timer;

    private void Update()
    {

        timer -= Time.deltaTime;

        if(timer<=0)
        {
            // timer starts at zero, so the first tick fires on the first frame. After that it is
            // reset to the full period, and any overshoot is dropped.
            timer = secsToDoTick;

            for (int i = 0; i < build_CropPlots.Count; i++)
            {
                if(build_CropPlots[i].isActiveAndEnabled)
                {
                    build_CropPlots[i].AddTicks();
                }
            }

        }

    }



    public void AddCropPlot(Build_CropPlot _build_CropPlot)
    {

        build_CropPlots.Add(_build_CropPlot);

    }


    public void RemoveCropPlot(Build_CropPlot _build_CropPlot)
    {

        build_CropPlots.Remove(_build_CropPlot);

    }

}
