using System;
using UnityEngine;

namespace FoW
{
  [Serializable]
  public enum FogOfWarPhysics
  {
    /// <summary>
    /// This selects which physics system fog-of-war units use, or none.
    /// </summary>
    None,Physics2D,Physics3D
  }

  [Serializable]
  public enum FogOfWarPlane
  {
    XY,YZ,XZ
  }

  // Stands in for the fog-of-war asset's unit; the fog itself is drawn by a renderer, which isn't rebuilt.
  public class FogOfWarUnit : MonoBehaviour
  {
    public float radius;
  }
}
