/*
 * Steps the special training panel through Run and Sample's Tap, and at one point calls
 * SpecialTrainingMgr directly to check refusals that leave no trace on screen. Results are read
 * from the attribute's Value label, which is held out of 60, and from request lines in the log.
 */
using Xunit;
using static Sample;

// C13 Special training, run from the city as its user runs it (stubs/Player/scripts/C13.txt).
public class TrainingTests
{
    [Fact]
    public void SpecialTrainingStartsOpensABombAndEndsThenTheAttributeHasGrown()
    {
        Run((server, log) =>
        {
            string screen = Tap("SpecialTraining", "label Cost: x1000");
            Assert.Contains("label Name: Attack\n  label Value: 0/60\n", screen);

            screen = Tap("Buttons/0", "label Name: Attack training");
            Assert.Contains("label Bombs: x2\n  button BtnOneKey\n  button BtnTen\n", screen);
            Assert.Contains("request ReqBeginSpecialTrainingMessage", log.ToString());
            // the character already in training is refused without a second request
            SpecialTrainingMgr training = Singleton<GameManager>.Instance.SpecialTrainingMgr;
            // Both refusals come from the manager itself; the split count further down confirms
            // this by finding exactly one begin request.
            Assert.Equal(StartTrainingResult.InTraining, training.StartTraining(1, 1301));
            Assert.Equal(StartTrainingResult.TrainingInProgress, training.StartTraining(1, 502));

            screen = Tap("Boxes/Grid/4", "button BtnCross");
            Assert.Contains("label Bombs: x1\n", screen);
            // Opening box 4 uses one of the two bombs and brings up the finish cost of 20.
            Assert.Contains("label Cost: x20\n  button BtnFinish\n", screen);

            // Finishing raises the attribute from 0 to 4 of 60.
            Tap("BtnFinish", "label Value: 4/60");
            string requests = log.ToString();
            Assert.Contains("request ReqFinishSpecialTrainingMessage", requests);
            Assert.Equal(1, requests.Split("request ReqBeginSpecialTrainingMessage").Length - 1);
        });
    }

    [Fact]
    public void WithThePrivilegeCardOneKeyOpensAllSafeBoxesAndTenTrainingsShowEachRound()
    {
        Run((server, log) =>
        {
            Tap("SpecialTraining", "label Cost: x1000");
            Tap("Buttons/0", "label Name: Attack training");
            Tap("BtnOneKey", "label Tips: Your free privilege card is being claimed.");
            Tap("YesButton", "button BtnOneKey");
            server.Push("PrivilegeCard");
            // CanOneKeyTraining only turns true once the pushed PrivilegeCard has taken effect, so
            // this wait gets a long bound.
            Assert.True(Program.RunUntil(() => Singleton<GameManager>.Instance.SpecialTrainingMgr.CanOneKeyTraining, 20000));

            Tap("BtnOneKey", "label Tips: One-key training may cost up to 50 souls. Go on?");
            string screen = Tap("YesButton", "button BtnFinish");
            // One-key totals are Add times Multiply, so 12 × 2 gives 24, which the Value label
            // then shows as 24/60; this finish sends no ReqFinishSpecialTrainingMessage.
            Assert.Contains("label Add: 12\n  label Multiply: 2\n  label All: 24\n", screen);
            Tap("BtnFinish", "label Value: 24/60");
            Assert.DoesNotContain("request ReqFinishSpecialTrainingMessage", log.ToString());

            Tap("Buttons/0", "button BtnTen");
            Tap("BtnTen", "label Notice: Ten trainings cost 9000 gold. Go on?");
            Tap("BtnOk", "label Times: Round 2");
            Assert.True(Shows("button BtnEnd\n"));
            Assert.Contains("label Times: Round 2\n  label Bombs: x1\n  label Add: +4\n", Hands.Screen());
            Tap("BtnEnd", "label Value: 10/60");
            // The ten-training run is confirmed by its own request message in the log.
            Assert.Contains("request ReqTenTimesSpecialTrainingMessage", log.ToString());
        });
    }
}
