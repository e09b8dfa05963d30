/*
 * Holds three integer layer values, set together by the constructor and left public and writable.
 */
using UnityEngine;

public class RangerLayersOrder {

    public int layerRangers_0 = 0;
    public int layerRangers_1 = 0;
    public int layerRangers_2 = 0;
    public RangerLayersOrder(int layerRangers_0, int layerRangers_1, int layerRangers_2)
    {
        this.layerRangers_0 = layerRangers_0;
        this.layerRangers_1 = layerRangers_1;
        this.layerRangers_2 = layerRangers_2;
    }
}
