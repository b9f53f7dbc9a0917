/*
 * 2D helpers: evenly spaced points on a segment, a point on a circle from an angle in degrees, and
 * the angle from one point to another.
 */
using UnityEngine;

public class MathUtil
{
    public static Vector2[] avgLine(Vector2 start, Vector2 end, int pointNum)
    {
        Vector2[] pointArray = new Vector2[pointNum];
        for (int n = 1; n <= pointNum; n++)
        {
            // Points start one step after start and the last one is end: from (0,0) to (4,0) with
            // 2 points gives (2,0) and (4,0).
            Vector2 p = new Vector2((n * (end.x - start.x) / pointNum + start.x), (n * (end.y - start.y) / pointNum + start.y));
            pointArray[n - 1] = p;
        }
        return pointArray;
    }

    //求一个点的投射点
    public static Vector2 circleSizePoint(float angle, float radiu, Vector2 center)
    {
        float x = center.x + radiu * Mathf.Cos(angle * Mathf.PI / 180f);
        float y = center.y + radiu * Mathf.Sin(angle * Mathf.PI / 180f);
        return new Vector2(x, y);
    }

    //计算两点的角度，-180 ~ 180 度
    public static float twoPointAngle(Vector2 start, Vector2 end)
    {
        // Atan2 covers all quadrants: from (0,0) to (-1,0) gives 180.
        return (Mathf.Atan2(end.y - start.y, end.x - start.x)) * 180f / Mathf.PI; 
    }

}
