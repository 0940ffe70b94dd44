// The tutorial of a new player, its steps recorded by the server, and the short feature tutorials.
using System.Linq;
using System.Text.Json.Nodes;
using Example;
using Xunit;

public class TutorialTests
{
	static int[] Recorded(TestGame game, string device)
	{
		// Sorted, so the order in which the server recorded the steps does not matter.
		return game.Server.UsersByDevice[device].Tutorials.Select(t => (int)t).OrderBy(t => t).ToArray();
	}

	[Fact]
	public void NewPlayerRunsTheStepsAndGoesOnWhereItStopped()
	{
		using (TestGame game = new TestGame())
		{
			// A device the server has not seen, so a new player at step 1.
			Assert.True(game.Login("tutorial-new"));
			Assert.True(TutorialController.InProgress);
			Assert.Equal(1, TutorialController.Step);
			Assert.True(TutorialEngine.Instance.RectMask.activeSelf);
			Assert.True(TutorialEngine.Instance.StepPanels[0].activeSelf);

			// steps 1-3 are hints ended by a tap, step 4 ends when the city window opens
			TutorialEngine.Instance.Next();
			TutorialEngine.Instance.Next();
			TutorialEngine.Instance.Next();
			Assert.Equal(4, TutorialController.Step);
			Assert.True(TutorialEngine.Instance.StepPanels[3].activeSelf);
			Assert.False(TutorialEngine.Instance.StepPanels[0].activeSelf);
			// Closed first, so the open is a new one even if the window was already shown.
			Interface.Instance.CloseCityWindow();
			Interface.Instance.OpenCityWindow();
			Assert.Equal(5, TutorialController.Step);
			// The server records steps apart from the frame, so wait until all four are there.
			Assert.True(Host.RunUntil(() => Recorded(game, "tutorial-new").Length == 4, 10));
			Assert.Equal(new[] { 1, 2, 3, 4 }, Recorded(game, "tutorial-new"));

			// the next start of the game goes on at step 5
			Assert.True(game.Login("tutorial-new"));
			Assert.True(TutorialController.InProgress);
			Assert.Equal(5, TutorialController.Step);
			Assert.True(TutorialEngine.Instance.StepPanels[4].activeSelf);
		}
	}

	[Fact]
	public void FinishedTutorialIsNotShownAgain()
	{
		using (TestGame game = new TestGame())
		{
			Assert.True(game.Login("tutorial-end"));
			GameServer.User user = game.Server.UsersByDevice["tutorial-end"];
			// Steps 1 to 28 recorded, so the next start is at 29, the last step.
			for (int step = 1; step <= 28; step++)
			{
				user.Tutorials.Add(step);
			}
			Assert.True(game.Login("tutorial-end"));
			Assert.Equal(29, TutorialController.Step);

			// the last step: the reserve hero joins the team
			HeroCard reserve = HeroPanel.Instance.CardList.First(c => c.CurrentHero != null && !c.CurrentHero.isChoosen);
			reserve.PressAddToTeam();
			Assert.False(TutorialController.InProgress);
			Assert.False(TutorialEngine.Instance.RectMask.activeSelf);
			Assert.True(Host.RunUntil(() => Recorded(game, "tutorial-end").Length == 29, 10));

			Assert.True(game.Login("tutorial-end"));
			Assert.False(TutorialController.InProgress);
			Assert.False(TutorialEngine.Instance.RectMask.activeSelf);
			Assert.DoesNotContain(TutorialEngine.Instance.StepPanels, p => p.activeSelf);
		}
	}

	[Fact]
	public void BuildingTutorialFollowsTheResultOfCity10AndIsRecorded()
	{
		using (TestGame game = new TestGame())
		{
			// a player of two heroes on island 3, whose city 10 revolts
			GameServer.User user = game.LogInNew(u =>
			{
				// Leaves the player two heroes.
				u.Heroes.RemoveAt(2);
				TestGame.Strong(u);
				TestGame.Hold(u, 1, 2, 3, 4, 5, 10);
				u.Data["island_id"] = 3;
				GameServer.Battles.StartRevolt(game.Server, u, 10);
			});
			MapController.Instance.BuildingObjects.First(b => b.CityID == 10).OnPress();
			Interface.Instance.CityCaptureWindow.GetComponent<CityWindow>().Attack();
			// A whole city battle runs here, hence the longer limit of 60 seconds.
			Assert.True(Host.RunUntil(() => Interface.Instance.CityResultWindow.activeSelf, 60), "no city result window");
			CityResultWindow.Instance.Close();

			// one text step each: the building tutorial, then the slot or the hire tutorial
			BuildingTutorial tutor = BuildingTutorial.THIS;
			Assert.True(tutor.bg.activeSelf);
			Assert.Equal("Build in a captured city: a building brings gold", tutor.text.GetComponent<TMPro.TextMeshProUGUI>().text);
			tutor.button.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
			Assert.True(tutor.bg.activeSelf);
			tutor.button.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
			Assert.False(tutor.bg.activeSelf);
			// 1000 is the building tutorial, and exactly one of 1001 and 1002 (the slot or the
			// hire tutorial) must follow it.
			Assert.True(Host.RunUntil(() => Recorded(game, user.DeviceId).Contains(1000) && Recorded(game, user.DeviceId).Intersect(new[] { 1001, 1002 }).Count() == 1, 10));
		}
	}

	[Fact]
	public void FeatureTutorialsFollowTheirActionsAndEndForGood()
	{
		using (TestGame game = new TestGame())
		{
			Assert.True(game.Login("tutorial-feature"));
			AdditionalTutor tutor = AdditionalTutor.Instance;
			Assert.Equal(8, BalanceController.Instance.advTutorial.Count);

			// the slot window is action 1 of the slot tutorial; leaving it at step 2 goes back to the start
			Interface.Instance.OpenBuySlot(Player.Instance.FirstSlotsCount);
			Assert.Equal(2, tutor.GetStep(AdditionalTutor.TutorialType.BuySlot));
			Interface.Instance.CloseSlotWindow();
			Assert.Equal(1, tutor.GetStep(AdditionalTutor.TutorialType.BuySlot));

			// the clan search window ends the clan search tutorial: recorded, not active again after a new start
			Interface.Instance.OpenClanSearch();
			Assert.False(tutor.IsActive(AdditionalTutor.TutorialType.SearchClan));
			Assert.True(Host.RunUntil(() => Recorded(game, "tutorial-feature").Contains(106), 10));
			Assert.True(game.Login("tutorial-feature"));
			// A finished feature tutorial is no longer found by id.
			Assert.Null(BalanceController.Instance.getTutorByID(106));
			// The slot tutorial went back to step 1 without ending, so it is still active.
			Assert.True(AdditionalTutor.Instance.IsActive(AdditionalTutor.TutorialType.BuySlot));
		}
	}
}
