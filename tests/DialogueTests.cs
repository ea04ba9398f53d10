/// <summary>
/// Checks that an Elder and a House greet the Player, answer clicked questions, page long answers
/// with More&gt; and say goodbye. Hut places the hut object with its trigger at the origin and a
/// gravity-free Player ten units along x, so nothing starts until Enter moves the player to the
/// origin and steps two frames. Click presses a GUI button by its label and also steps two frames,
/// so the reply has been drawn before the asserts read Engine.Texts.
/// </summary>
public class DialogueTests : Setup
{
	GameObject player;

	// A hut's trigger, with the Player standing away from it until Enter.
	T Hut<T>(string name) where T : MonoBehaviour, new()
	{
		var hut = Obj(name);
		Box(hut, true, 4, 4);
		player = Obj("Player", null, 10, 0);
		player.tag = "Player";
		Add<Rigidbody2D>(player).gravityScale = 0;
		Box(player);
		return Add<T>(hut);
	}

	void Enter()
	{
		player.transform.position = Vector3.zero;
		Engine.Step(2);
	}

	void Click(string button)
	{
		Engine.Click(button);
		Engine.Step(2);
	}

	[Fact]
	public void TheElderGreetsAnswersPagesAndSaysGoodbye()
	{
		Elder elder = null;
		Camera view = null;
		Engine.Build(() => {
			view = Add<Camera>(Obj("Elder Camera"));
			view.enabled = false;
			elder = Hut<Elder>("Fire Elder's Hut");
			elder.NPC = Obj("Fire Elder");
			Add<Animation>(elder.NPC).clip = "Talk";
			(elder.greeting, elder.userSay1, elder.userSay2, elder.userSay3, elder.userSay4) = ("Welcome.", "Who are you?", "", "Any work?", "Bye");
			elder.answer1 = new[] { "I am the elder of this village, young one.", "I keep the fire.", "", "Never shown." };
			elder.answer3 = new[] { "Watch the volcano." };
			elder.answer4 = "Farewell.";
		});
		Enter();
		// A stone enters the trigger and leaves it again. The elder camera still being enabled
		// afterwards shows that only the Player leaving ends the talk.
		var stone = Obj("Stone");
		Add<Rigidbody2D>(stone).gravityScale = 0;
		Box(stone);
		Engine.Step();
		stone.transform.position = new Vector3(20, 0);
		Engine.Step();
		Assert.True(view.enabled);
		Assert.Contains("Welcome.", Engine.Texts);
		Click("Who are you?");
		Assert.Contains("I am the elder of this village, young one.", Engine.Texts);
		var npc = elder.NPC.GetComponent<Animation>();
		// The Talk clip must still be playing one second after the answer and must have returned
		// to IdleNPC by 2.1 seconds.
		Engine.Seconds(1);
		Assert.Equal("Talk", npc.playing);
		Engine.Seconds(1.1f);
		Assert.Equal("IdleNPC", npc.playing);
		Click("More>");
		Assert.Equal("Talk", npc.playing);
		Engine.Seconds(0.8f);
		Assert.Equal("IdleNPC", npc.playing);
		Assert.Contains("I keep the fire.", Engine.Texts);
		Assert.DoesNotContain("More>", Engine.Texts);
		Click("Any work?");
		Assert.Equal(1, PlayerPrefs.GetInt("VolcanoAssignment"));
		Click("Bye");
		Assert.Contains("Farewell.", Engine.Texts);
		// After the goodbye the player stays still for 2.5 seconds. By 3.1 seconds the player is
		// pushed toward negative x.
		Engine.Seconds(2.5f);
		Assert.Equal(0, player.GetComponent<Rigidbody2D>().velocity.x);
		Engine.Seconds(0.6f);
		Assert.True(player.GetComponent<Rigidbody2D>().velocity.x < 0);
		player.transform.position = new Vector3(20, 0);
		Engine.Step();
		Assert.False(view.enabled);
	}

	[Fact]
	public void AHouseGreetsAnswersAndPagesThroughItsLines()
	{
		House house = null;
		Engine.Build(() => {
			house = Hut<House>("Ehku");
			(house.greeting, house.userSay1, house.userSay2, house.userSay3, house.userSay4) = ("Hello!", "Hi", "", "News?", "Bye");
			(house.answer1, house.answer3) = ("Fine day.", "Tahu has left.");
			// An empty say1Cont means "Fine day." has no further page and no More> button.
			house.say1Cont = new string[0];
			house.say3Cont = new[] { "To seek a mask.", "Of fire.", "", "Never shown." };
		});
		Enter();
		Assert.Contains("Hello!", Engine.Texts);
		// userSay2 is empty, so no GUI element with empty text may be drawn for it.
		Assert.DoesNotContain(Engine.Drawn, d => d.text == "");
		Click("Hi");
		Assert.Contains("Fine day.", Engine.Texts);
		Assert.DoesNotContain("More>", Engine.Texts);
		Click("News?");
		Assert.Contains("Tahu has left.", Engine.Texts);
		// Two More> clicks go through "To seek a mask." to "Of fire.". The empty entry after that
		// hides the button.
		Click("More>");
		Click("More>");
		Assert.Contains("Of fire.", Engine.Texts);
		Assert.DoesNotContain("More>", Engine.Texts);
		Click("Bye");
		// After Bye nothing at all is drawn.
		Assert.Empty(Engine.Drawn);
	}
}
