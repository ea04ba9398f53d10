public class EffectTests : Setup
{
	[Fact]
	public void FenceTextureScrollsDownOrUpEachPhysicsStep()
	{
		FenceTextureOffset down = null, up = null;
		Engine.Build(() => {
			down = Add<FenceTextureOffset>(Obj("Fence"));
			Add<Renderer>(down.gameObject);
			up = Add<FenceTextureOffset>(Obj("Fence 2"));
			Add<Renderer>(up.gameObject);
			up.down = false;
		});
		Engine.Step(10);
		Assert.Equal(0.26f, down.GetComponent<Renderer>().material.mainTextureOffset.y, 4);
		Assert.Equal(-0.26f, up.GetComponent<Renderer>().material.mainTextureOffset.y, 4);
	}
}
