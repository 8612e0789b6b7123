/*
 * When hit, this piece spreads death outward in waves: each wave kills the infectable neighbours
 * of the previous wave and adds death candy to their cells. When a wave finds nothing, the spread
 * jumps to the nearest infectable piece on the board and carries on from there. Game logic stays
 * locked until the spread ends, then a Death loss is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Death : CandyObject {
    public override ItemKind GetKind() {
        return ItemKind.Death;
    }

    public override void OnHit(CandyObject candy) {
        StartCoroutine(DeathCoroutine());
    }

    private IEnumerator DeathCoroutine() {
        The.gameLogic.Lock();

        HashSet<CandyObject> front = new HashSet<CandyObject>();
        front.Add(this);

        while (front.Count > 0) {
            var newFront = new HashSet<CandyObject>();
            foreach(var f in front) { 
                The.gameLogic.ForEachNeighbour(f.Cell, (cell) => {
                    if (CanBeInfected(cell) && !newFront.Contains(cell.candy)) {
                        Kill(cell);
                        newFront.Add(cell.candy);
                    }
                });
            }
            front = newFront;
            // An empty wave means no neighbours were left, so the search falls back to distance
            // and separate groups of pieces are still reached.
            if (front.Count == 0) {
                Cell min = null;
                var minDist = Single.MaxValue;
                foreach (Cell[] row in The.gameLogic.cells) {
                    foreach (Cell cell in row) {
                        if (CanBeInfected(cell)) {
                            var dist = Vector3.Distance(transform.position, cell.candy.transform.position);
                            if (dist < minDist) {
                                minDist = dist;
                                min = cell;
                            }
                        }
                    }
                }
                if (min != null) {
                    Kill(min);
                    front.Add(min.candy);
                    yield return new WaitForSeconds(0.1f);
                }
            }

            yield return new WaitForSeconds(0.05f);
        }

        yield return new WaitForSeconds(1f);
        The.gameLogic.Unlock();
        The.gameLogic.SetLose(LostCondition.Death);
    }

    static void Kill(Cell cell) {
        cell.candy.KillSilent(true, false);
        cell.AddDeathCandy();
    }

    /// <summary>
    /// Death pieces and already killed pieces are skipped, so the loop ends once no infectable
    /// piece remains anywhere.
    /// </summary>
    static bool CanBeInfected(Cell cell) {
        return cell.candy != null && !(cell.candy is Death) && !cell.candy.killed;
    }
}
