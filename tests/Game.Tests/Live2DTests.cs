// The Live2D drawing job (a model loaded on its canvas object, run and drawn through the game's mesh drawers) and the rules the drawers rest on.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using live2d;
using UnityEngine;
using Xunit;

/// <summary>
/// Tests in one xUnit collection never run in parallel, which the shared static Engine state needs.
/// </summary>
[Collection("Engine")]
public class Live2DTests : IDisposable
{
    static readonly ushort[] Quad = { 0, 1, 2, 2, 3, 0 };
    static readonly float[] Uv = { 0, 0, 1, 0, 1, 1, 0, 1 };
    /// <summary>
    /// A fresh name per test keeps model folders under the shared base directory apart, so Dispose
    /// deletes only its own.
    /// </summary>
    readonly string model = "l2dtest" + Guid.NewGuid().ToString("N");
    string Dir => Path.Combine(AppContext.BaseDirectory, "Resources", "Live2D", model);

    public Live2DTests()
    {
        Engine.Reset();
        // The fade checks run 20 frames, 0.4 s at this step.
        Engine.TimeStep = 0.02f;
    }

    public void Dispose()
    {
        Engine.Reset();
        if (Directory.Exists(Dir)) Directory.Delete(Dir, true);
    }

    /// <summary>
    /// GetField gives null for a renamed field, so a rename shows up as a NullReferenceException
    /// here.
    /// </summary>
    static T Field<T>(Type type, object target, string name) => (T)type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);

    /// <summary>
    /// Empty batches are left out of every count below.
    /// </summary>
    static List<DrawBatch> Drawn(MeshDrawerBase d) => Field<List<DrawBatch>>(typeof(MeshDrawerBase), d, "batches").Where(b => b.commands.Count > 0).ToList();

    static T Drawer<T>(int textures) where T : MeshDrawerBase, new()
    {
        var d = new T();
        for (int i = 0; i < textures; i++) d.SetTexture(i, new Texture2D(1, 1));
        return d;
    }

    // One part as the model hands it: its draw-data id, then a unit quad at x.
    static void Part(MeshDrawerBase d, string id, int texture, float x, float opacity = 1f)
    {
        d.setCurrentDDID(DrawDataID.getID(id));
        // Corners run x, x+1, x+1, x, so x = 7 gives 7, 8, 8, 7.
        d.drawTexture(texture, 4, Quad, new float[] { x, 0, x + 1, 0, x + 1, 1, x, 1 }, Uv, opacity, 0);
    }

    static List<DrawBatch> Frame(MeshDrawerBase d, Action parts)
    {
        d.setupDraw();
        parts();
        d.DrawBatches();
        return Drawn(d);
    }

    /// <summary>
    /// Rounding to 4 places lets steps such as 0.01 compare exactly; Distinct collapses shared
    /// depths.
    /// </summary>
    static float[] Z(IEnumerable<DrawBatch> batches) => batches.SelectMany(b => b.meshes[0].vertices.Select(v => (float)Math.Round(v.z, 4))).Distinct().ToArray();

    static float[] Alpha(MeshDrawerBase d) => Drawn(d).SelectMany(b => b.meshes[0].colors.Select(c => c.a)).Distinct().ToArray();

    [Fact]
    public void ModelOnItsCanvasLoadsNextFrameAndIsDrawnPartByPartWithItsFade()
    {
        Directory.CreateDirectory(Dir);
        File.WriteAllText(Path.Combine(Dir, model + ".model.json.bytes"), "{\"model\":\"m.moc\",\"textures\":[\"t0.png\",\"t1.png\"]}");
        var l2d = new GameObject("L2DCanvas_" + model).AddComponent<LAppModelTheatreBase>();
        l2d.SetModel(model); // as GiftMain.Init, CharaProfileMainBaseMain and TutorialCastSelectMain do
        Assert.False(l2d.isInitialized());
        // Loading waits for later frames: the model is not ready right after SetModel.
        Engine.RunFrames(2);
        Assert.True(l2d.isInitialized());
        var drawer = Field<LayeredMeshDrawer>(typeof(LAppModelTheatre), l2d.GetModel(), "drawer");
        Assert.Equal(new[] { 0, 1 }, Drawn(drawer).Select(b => b.textureNo));
        Assert.Equal(new[] { 0f, 0.01f }, Z(Drawn(drawer)));

        l2d.GetModel().SetFadeOut();
        Engine.RunFrames(20);
        Assert.Equal(new[] { 0f }, Alpha(drawer));
        l2d.GetModel().SetFadeIn();
        Engine.RunFrames(20);
        Assert.Equal(new[] { 1f }, Alpha(drawer));
    }

    [Fact]
    public void EachDrawDataIdKeepsItsMeshAcrossFramesWithFreshVertices()
    {
        var d = Drawer<LayeredMeshDrawer>(1);
        var first = Frame(d, () => { Part(d, "D_A", 0, 0); Part(d, "D_B", 0, 5); })[0].commands.ToList();
        Assert.NotSame(first[0].combine.mesh, first[1].combine.mesh);
        // The drawer flips v: Uv's y of 0, 0, 1, 1 comes back as 1, 1, 0, 0.
        Assert.Equal(new[] { 1f, 1f, 0f, 0f }, first[0].combine.mesh.uv.Select(u => u.y));

        // Draw order is reversed, yet each id gets back its own command object.
        var second = Frame(d, () => { Part(d, "D_B", 0, 7); Part(d, "D_A", 0, 2); })[0].commands;
        Assert.Same(first[1], second[0]);
        Assert.Same(first[0], second[1]);
        Assert.Equal(new[] { 7f, 8f, 8f, 7f }, second[0].combine.mesh.vertices.Select(v => v.x));
    }

    [Fact]
    public void BatchesBreakOnEachChangeOfTextureCullingClippingOrColorGroupInDrawOrder()
    {
        var d = Drawer<LayeredMeshDrawer>(2);
        var batches = Frame(d, () =>
        {
            Part(d, "a", 0, 0);
            Part(d, "b", 0, 1);
            Part(d, "c", 1, 2);
            Part(d, "d", 0, 3);
            d.setCulling(true);
            Part(d, "e", 0, 4);
            d.setClippingProcess(1);
            Part(d, "f", 0, 5);
            d.setColorGroupNo(2);
            Part(d, "g", 0, 6);
        });
        // a and b share texture 0; c, d, culling, clipping and colour group each start a new
        // batch: 2+1+1+1+1+1.
        Assert.Equal(new[] { 2, 1, 1, 1, 1, 1 }, batches.Select(b => b.commands.Count));
        Assert.Equal(new[] { 0, 1, 0, 0, 0, 0 }, batches.Select(b => b.textureNo));
        Assert.Equal(new[] { 0f, 1f, 2f }, batches[0].meshes[0].vertices.Select(v => v.x).Distinct());

        // Nothing from the previous frame carries over: one part gives one batch.
        Assert.Single(Frame(d, () => Part(d, "a", 0, 0)));
    }

    [Fact]
    public void FaintPartsOutsideClippingAndUnknownTexturesAreDroppedAndTakeNoDepth()
    {
        var d = Drawer<LayeredMeshDrawer>(1);
        // Opacity 0.005 is dropped, and texture 3 was never set, so only "shown" draws, at depth
        // 0.
        var batches = Frame(d, () => { Part(d, "faint", 0, 0, 0.005f); Part(d, "unknown", 3, 1); Part(d, "shown", 0, 2); });
        Assert.Single(Assert.Single(batches).commands);
        Assert.Equal(new[] { 0f }, Z(batches));

        d.setClippingProcess(1);
        // Under clipping the faint part is kept.
        Assert.Single(Frame(d, () => Part(d, "faint", 0, 0, 0.005f)));
    }

    [Fact]
    public void LayeredPartsStepZByOneHundredthFromZeroEachFrameWhileDirectOnesStayFlat()
    {
        var layered = Drawer<LayeredMeshDrawer>(2);
        Action parts = () => { Part(layered, "a", 0, 0); Part(layered, "b", 1, 1); Part(layered, "c", 0, 2); };
        // The first frame is thrown away to show depth restarts at 0 rather than going on from
        // 0.03.
        Frame(layered, parts);
        Assert.Equal(new[] { 0f, 0.01f, 0.02f }, Z(Frame(layered, parts)));

        var direct = Drawer<DirectMeshDrawer>(2);
        Assert.Equal(new[] { 0f }, Z(Frame(direct, () => { Part(direct, "a", 0, 0); Part(direct, "b", 1, 1); })));
    }
}
