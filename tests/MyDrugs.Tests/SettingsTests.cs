/*
 * Saves an email address in Settings and checks that it survives leaving the screen and restarting
 * the app. Then checks the feedback mail and the information screen against the app version, and
 * that the specification mail is sent to the saved address.
 */
using Xunit;

namespace MyDrugs.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void EmailFeedbackAndInformation()
        {
            var device = TestDevice.New();
            device.Start();
            device.Run("menu menu_settings");
            // The address is saved by the IME done action, which confirms it with a toast.
            device.Run("type email_field matti@example.com");
            Assert.Contains("-- toast: Sähköpostiosoite tallennettu", device.Run("ime email_field done"));

            device.Run("up");
            Assert.Contains("email_field: [matti@example.com]", device.Run("menu menu_settings"));
            // The restart shows that the address is stored, not only held in memory.
            device.Restart();
            Assert.Contains("email_field: [matti@example.com]", device.Run("menu menu_settings"));

            Assert.Contains("-- intent: android.intent.action.SEND type=message/rfc822 data= android.intent.extra.EMAIL=info@company.example "
                + "android.intent.extra.SUBJECT=Palaute Lääkkeeni Android-sovelluksesta, versio 2.3.0", device.Run("tap feedback_button"));
            Assert.Contains("version: \"Versio 2.3.0\"", device.Run("tap information_button"));

            device.Run("up");
            device.Run("up");
            device.Run("start DrugDetailsActivity --es vnr 123456");
            device.Run("tap add_action_button");
            Assert.Contains("android.intent.extra.EMAIL=matti@example.com", device.Run("tap Lähetä valmisteyhteenveto"));
        }
    }
}
