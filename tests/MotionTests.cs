/*
 * Drives the simulated robot and two stand-alone curve objects through frame and key commands,
 * then checks that their motion follows the planned curves. The spline test jogs first and
 * switches jog off. It then steps the curve parameter itself and compares the tool with the curve
 * point at each step. The other two tests read the curve objects' own fields after set numbers of
 * frames.
 */
using UnityEngine;
using Xunit;

public class MotionTests : Sim
{
    [Fact]
    public void SplineModeMakesTheToolFollowTheBezier()
    {
        Do("set Controller OnOffComponents.Motion.value 1", "frames 1", "hold K 300", "set Controller OnOffComponents.Motion.value 0", "frames 1");
        Vector3 start = Tool;
        var spline = Get<SPLINES>(ROBOT);
        (spline.P0, spline.P3) = (start, new Vector3(300, 100, 450));
        Do("frames 1", "set \"MITSUBISHI RV-2SDB\" CONTROL_M.SPLINE true");
        for (int i = 1; i <= 20; i++)
        {
            // InvariantCulture keeps a decimal point in T's text whatever the machine's locale;
            // each check comes 3 frames after its step.
            Do("set \"MITSUBISHI RV-2SDB\" SPLINES.T " + (i / 20f).ToString(System.Globalization.CultureInfo.InvariantCulture), "frames 3");
            Assert.Equal(0f, Vector3.Distance(spline.P, Tool), 0.1f);
        }
        Assert.Equal(0f, Vector3.Distance(new Vector3(300, 100, 450), Tool), 0.1f);
        Assert.Equal(40.5f, Get<FORWARD_K>(ROBOT).B, 2);
    }

    [Fact]
    public void BezierObjectRisesToTheCurvesHeight()
    {
        Do("frames 1", "set Bezier BEZIER.t 0.5", "frames 1");
        var bezier = Get<BEZIER>("Bezier");
        Assert.Equal(0.5f, bezier.V, 4);
        Assert.Equal(0.5f, bezier.transform.position.y, 4);
        Do("set Bezier BEZIER.t 0.25", "frames 1");
        Assert.Equal(0.5f, bezier.transform.position.y, 4);

        // From a start height: the curve runs from Vo to Vf
        Do("set Bezier BEZIER.Vo 0.8", "frames 1");
        // 0.15625 is 3t² − 2t³ at t = 0.25, scaled by a rise of 0.2 above Vo, so V = 0.83125; the
        // height now follows V above the 0.5 it held.
        Assert.Equal(0.8f + 0.15625f * 0.2f, bezier.V, 4);
        Assert.Equal(0.8f + 0.15625f * 0.2f, bezier.transform.position.y, 4);
    }

    [Fact]
    public void SCurveCoversItsDistanceAndRestartsWithY()
    {
        var curve = Get<S_CURVE>("S Curve");
        Do("frames 100");
        Assert.Equal(100f, curve.V, 2);
        Assert.Equal(1.75f, curve.dt4, 3); // (300 - 2 x 62.5 of speeding up) / 100, as planned
        Do("frames 300");
        Assert.Equal(300f, curve.TG, 0);
        Assert.Equal(0f, curve.V);
        Do("hold Y 1", "frames 1");
        // TF 0.04 is two frames of 0.02 s, the Y hold and the extra frame, so the curve's clock
        // restarted from zero.
        Assert.Equal(0.04f, curve.TF, 4);
        Assert.True(curve.V > 0f);
    }
}
