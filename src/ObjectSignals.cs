/*
 * Typed signals for spatial object lookups: resolving the nearest object, and two R-tree rectangle
 * queries, one for objects in a rectangle and one for objects overlapping it.
 */
using Common;
using Common.Signal;
using CommonEcs;
using UnityEngine;

namespace Game
{
  public static class ObjectSignals
  {
    public static readonly TypedSignal<ResolveNearestObject> RESOLVE_NEAREST_OBJECT = new TypedSignal<ResolveNearestObject>();
    public static readonly TypedSignal<RTreeRectQuery> GET_OBJECTS_IN_RECTANGLE = new TypedSignal<RTreeRectQuery>();
    public static readonly TypedSignal<RTreeRectQuery> GET_OBJECTS_OVERLAPPING_RECTANGLE = new TypedSignal<RTreeRectQuery>();
  }
}
