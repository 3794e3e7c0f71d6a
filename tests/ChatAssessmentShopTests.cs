/*
 * Drives the app's screen against the Server stub to cover three things: chat between learner and
 * trainer, answering an assessment one question at a time, and shop purchases. Each test logs in
 * with Learner, Trainer or Solo, then sends tap, type and pick commands. It checks the screen text
 * they produce, then the records that Server and ClassGlobal hold afterwards. Passing fresh: false
 * to a second login keeps the first user's data on the stub, so one session can see what the other
 * sent. Purchase tests preset the billing plugin's answer with GivePaidPurchase before buying, so
 * that call must come before imgBuyItem is tapped.
 */
using System.Globalization;
using Plugin.InAppBilling;
using Plugin.InAppBilling.Abstractions;
using Xunit;
using static norriTo.Tests.Phone;

namespace norriTo.Tests
{
    /// <summary>Chat, assessments and shopping, run on the screen against stubs/Server.</summary>
    public class ChatAssessmentShopTests
    {
        [Fact]
        public void LearnerChatsWithTheTrainerWhoSeesIt()
        {
            // The learner sends the messages here that the trainer reads later in the same test.
            Learner();

            // The sent text must appear in a chat bubble, drawn with the corner image used for the
            // sender's own messages.
            var chat = Do("tap btnChat", "type entryText Hello trainer", "tap btnSend");
            Assert.Contains("lblChatBubble Label \"Hello trainer\"", chat);
            Assert.Contains("tl Image chat_eecdc5_tl.png", chat);
            // Tapping send again right away must not add a message, so Server still holds exactly
            // one.
            Do("tap btnSend");
            Assert.Single(Server.Messages);
            // A chat opened from a lesson's imgChat prefixes the text with that lesson's name, as
            // in "@Breathing: About this".
            Do("tap btnAllLessons", "tap imgChat", "type entryText About this", "tap btnSend");
            Assert.Equal("@Breathing: About this", Server.Messages.Last().ChatText);

            // fresh: false keeps the learner's messages on the stub so the trainer finds them.
            Trainer(fresh: false);
            var seen = Do("tap btnChat", "tap lblUserName");
            // The conversation is headed by today's date in the en-US long date pattern "D", which
            // holds weekday, month name, day and year.
            Assert.Contains("Label \"" + DateTime.Now.ToString("D", CultureInfo.GetCultureInfo("en-US")) + "\"", seen);
            Assert.Contains("lblChatBubble Label \"@Breathing: About this\"", seen);
            // The trainer sees the learner's message with a different corner image than the
            // learner's own view used, which tells sender and receiver apart.
            Assert.Contains("tl Image chat_b5b5b5_tl.png", seen);
        }

        [Fact]
        public void TrainerListsLearnersAndOpensTheirChatOrDetails()
        {
            Learner();
            Do("tap btnChat", "type entryText Hi", "tap btnSend");

            // The trainer's login text and the chat screen text are joined, so both the page
            // heading and the learner row can be searched in one string.
            var list = Trainer(fresh: false) + Do("tap btnChat");

            Assert.Equal("== PageChatSessions", Page(list));
            Assert.Contains("lblUserName Label \"KELLER Lukas\"", list);
            // Only the current year is checked in the last chat time, since the exact time varies
            // per run.
            Assert.Contains(DateTime.Now.Year.ToString(), Line(list, "lblLastChat"));
            Assert.Contains("lblChatBubble Label \"Hi\"", Do("tap lblUserName"));
            // imgInfo in a chat opens the learner's details instead of the conversation.
            var details = Do("tap btnChat", "tap imgInfo");
            Assert.Equal("== PagePatientDetail", Page(details));
            Assert.Contains("entPatId Entry \"p-learner\"", details);
        }

        [Fact]
        public void AssessmentQuestionsAreAnsweredOneAfterTheOther()
        {
            Learner();
            // Before any answer, both questions of the assessment count as open.
            Assert.Contains("lblQuestions Label \"2 / 2\"", Do("tap btnAssessment"));
            var first = Do("tap lblAssessmentName");
            Assert.Contains("Label \"1 / 2\"", first);

            // Number picks the first "fair" button as the tap target. The server then stores "2"
            // for the first question, a value and not the button's text.
            var second = Do("tap " + Number(first, "Button [fair]", 0));
            Assert.Contains("Label \"2 / 2\"", second);
            Assert.Equal("2", Server.Assessments[0].Questions[0].Answer);

            // Weiter with an empty editor keeps question 2, marks the editor with the background
            // and stores no answer.
            var blank = Do("tap " + Number(second, "Button [Weiter]", 0));
            Assert.EndsWith("background #FFFFF0F0", Line(blank, "Editor"));
            Assert.Null(Server.Assessments[0].Questions[1].Answer);

            // The typed answer is stored on Weiter, after which the page shows the not-defined
            // text instead of another question.
            var done = Do("type " + Number(blank, "Editor", 0) + " Sing again", "tap " + Number(blank, "Button [Weiter]", 0));
            Assert.Contains("Das Assessment ist noch nicht definiert", done);
            Assert.Equal("Sing again", Server.Assessments[0].Questions[1].Answer);
            // With both questions answered, the list reads 0 / 2 open.
            Assert.Contains("lblQuestions Label \"0 / 2\"", Do("tap btnAssessment"));
        }

        [Fact]
        public void UserWithoutAssessmentSeesTheNoAssessmentText()
        {
            Trainer();

            // The trainer account has no assessment for this lesson, so the no-assessment text is
            // shown instead of a list.
            Assert.Contains("Sie haben zu dieser Lektion kein Assessment hinterlegt", Do("tap btnAssessment"));
        }

        [Fact]
        public void UnpaidPurchaseKeepsLessonsLockedAndAPaidOneUnlocksThem()
        {
            Learner();
            // The cart offers the buy label and leaves the retired package out.
            var cart = Do("tap btnShoppingCart");
            Assert.Contains("lblBuyItem Label \"KAUFEN\"", cart);
            Assert.DoesNotContain("Retired", cart);
            // Number(cart, "LayoutPackage", 1) targets the second package tile; the command is
            // kept so it can be replayed after the paid purchase.
            var advanced = "tap " + Number(cart, "LayoutPackage", 1);
            Assert.Contains("lblDescLong Label \"Pitch and resonance\"", Do(advanced));
            Do("tap imgButtonRating5");
            // The rating is stored per pair of item id and person id.
            Assert.Equal(5, Server.Ratings[("i-paid", "p-learner")]);

            // Without a paid answer from the billing plugin, the purchase is recorded as invalid
            // both on the server and in ClassGlobal, and lessons stay locked.
            Assert.Contains("[alert] Info: Not purchased.", Do("tap imgBuyItem"));
            Assert.False(Server.Purchases.Single().IsValid);
            Assert.False(ClassGlobal.PurchasedItem.Single().boolPurchaseWasValid);
            Assert.Contains("isLocked", Do("tap btnAllLessons"));

            // Presets what the billing plugin returns for the next purchase, so the following buy
            // finds it paid.
            CrossInAppBilling.Current.GivePaidPurchase(new InAppBillingPurchase { ProductId = "sku.advanced", Id = "order-1", PurchaseToken = "token-1", State = PurchaseState.Purchased });
            Do("tap btnShoppingCart", advanced, "tap imgBuyItem");
            // Single proves the second buy updated the earlier record instead of adding one.
            Assert.True(Server.Purchases.Single().IsValid);
            var valid = Do("tap btnShoppingCart", advanced);
            Assert.Contains("imgBuyItem Image btn_border_green_ok.png", valid);
            // The valid-until date lies three months ahead; only its year is compared.
            Assert.Contains(DateTime.Now.AddMonths(3).Year.ToString(), Line(valid, "lblValidUntilDate"));
            Assert.DoesNotContain("isLocked", Do("tap btnAllLessons"));
            // After the purchase the fifth package circle shows the info image instead of the
            // shopping one.
            Assert.Contains("5 imgCircle Image btn_info.png", Do("tap btnLessonOverview"));
        }

        [Fact]
        public void BuyingWithoutTrainerAlerts()
        {
            // Solo logs in a user with no trainer, for whom buying is refused.
            Solo();

            var detail = Do("tap lblTrainerInfo");
            Assert.Equal("== PageShoppingCartDetail", Page(detail));
            Assert.Contains("[alert] Info: Only with connection to the SLT server", Do("tap imgBuyItem"));
            // The refusal happens before anything reaches the server.
            Assert.Empty(Server.Purchases);
        }

        [Fact]
        public async Task PurchaseVerificationKeepsWhatTheStoreHoldsAndDropsTheRest()
        {
            Learner();
            var utils = new ClassInAppPurchaseUtils();
            foreach (var sku in new[] { "sku.held", "sku.gone" })
            {
                // Both purchases start valid with a month left, so only verification can change
                // them.
                await utils.SavePurchase(new ClassPurchasedItem { strSku = sku, strPurchaseId = "id-" + sku, boolPurchaseWasValid = true, dateValidUntil = DateTime.Now.AddMonths(1) });
            }
            await new DataHandler().RequestGenericResponse(new dataRequest { strType = "R1002" });
            // Only sku.held is held by the store; sku.gone is not.
            CrossInAppBilling.Current.GivePaidPurchase(new InAppBillingPurchase { ProductId = "sku.held", Id = "id-sku.held" });

            // Verification marks sku.held valid and sku.gone invalid, locally and on the server,
            // and stamps LastVerified with today's date in yyyy-MM-dd form.
            await utils.VerifyAllPurchaseStatus();

            Assert.Equal(new[] { true, false }, ClassGlobal.PurchasedItem.Select(p => p.boolPurchaseWasValid));
            Assert.Equal(new[] { true, false }, Server.Purchases.Select(p => p.IsValid));
            Assert.All(Server.Purchases, p => Assert.StartsWith(DateTime.Now.ToString("yyyy-MM-dd"), p.LastVerified));

            // Verified today: nothing changes until a day has passed.
            await utils.SetValuesInPurchasedItemAfterValidation(new InAppBillingPurchase { ProductId = "sku.gone" });
            // A purchase verified today is left unchanged.
            Assert.Equal(new[] { true, false }, ClassGlobal.PurchasedItem.Select(p => p.boolPurchaseWasValid));
            // Moving every last-verified date two days back lets the next call pass the one-day
            // wait.
            ClassGlobal.PurchasedItem.ForEach(p => p.dateLastVerifiedDate = DateTime.Now.AddDays(-2));
            // Called with sku.gone, the call returns true and the server flips both records:
            // sku.held becomes invalid, sku.gone valid.
            Assert.True(await utils.SetValuesInPurchasedItemAfterValidation(new InAppBillingPurchase { ProductId = "sku.gone" }));
            Assert.Equal(new[] { false, true }, Server.Purchases.Select(p => p.IsValid));

            // The store knows no prices.
            Assert.Equal("", await utils.GetSingleProducIntormation("sku.held"));
            // Loading currencies reports success even though every strCurrency stays empty.
            Assert.True(await utils.LoadCurrencyFromServer());
            Assert.All(ClassGlobal.InAppPurchase, p => Assert.Equal("", p.strCurrency));
        }
    }
}
