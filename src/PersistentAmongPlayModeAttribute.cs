/*
 * Field-only marker attribute with no data; any effect depends on code that looks for it.
 */
using UnityEngine;
using System;



//　プレイモードが解除されても壊されないオブジェクトを作る
[AttributeUsage( AttributeTargets.Field )]
public class PersistentAmongPlayModeAttribute : Attribute {
  public PersistentAmongPlayModeAttribute() {}
}
