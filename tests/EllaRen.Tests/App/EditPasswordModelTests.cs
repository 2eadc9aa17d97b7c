/*
 * Unit tests for the password-change form model. The first test walks its client-side Validate
 * rules: an old password is needed, a new one is needed, and the repeat must equal the new one,
 * with per-field flags and a message set on each call. The second test feeds backend rule results
 * through SetValidationErrors and checks which field each result marks.
 */
using EllaRen.Models;
using MDTWeb.Enums;
using MDTWeb.Models;
using Xunit;

namespace EllaRen.Tests.AppTests
{
    public class EditPasswordModelTests
    {
        [Fact]
        public void ValidateRequiresBothPasswordsAndAMatchingRepeat()
        {
            // No old password is given yet, so Validate fails only on the old field. The new
            // password and its repeat agree, so NewPasswordValid stays true.
            var model = new EditPasswordModel { NewPassword = "Secret1!", NewPasswordValidation = "Secret1!" };
            Assert.False(model.Validate());
            Assert.False(model.OldPasswordValid);
            Assert.True(model.NewPasswordValid);
            Assert.NotEmpty(model.ValidationMessage);

            // The old password is now filled in but the repeat differs, so the failure moves from
            // the old field to the new one.
            model.OldPassword = "old";
            model.NewPasswordValidation = "Secret2!";
            Assert.False(model.Validate());
            Assert.True(model.OldPasswordValid);
            Assert.False(model.NewPasswordValid);

            model.NewPasswordValidation = "Secret1!";
            Assert.True(model.Validate());
            Assert.True(model.OldPasswordValid && model.NewPasswordValid);
            Assert.Empty(model.ValidationMessage);
        }

        [Fact]
        public void ServerErrorsMarkTheirFields()
        {
            var model = new EditPasswordModel();

            // An incorrect-password result from the backend marks only the old field.
            model.SetValidationErrors(new[] { new PasswordValidationResult { EditPasswordValidationError = EditPasswordValidationError.PasswordIncorrect } });
            Assert.False(model.OldPasswordValid);
            Assert.True(model.NewPasswordValid);

            // The old field is valid again after this call, so each call replaces the earlier
            // errors. The two new-password rules give one message line each, and the length rule
            // carries its "8" parameter into the text.
            model.SetValidationErrors(new[]
            {
                new PasswordValidationResult { EditPasswordValidationError = EditPasswordValidationError.PasswordRequiredLength, OptionalErrorParamater = "8" },
                new PasswordValidationResult { EditPasswordValidationError = EditPasswordValidationError.PasswordRequireDigit }
            });
            Assert.True(model.OldPasswordValid);
            Assert.False(model.NewPasswordValid);
            Assert.Contains("8", model.ValidationMessage);
            Assert.Equal(2, model.ValidationMessage.Split('\n').Length);
        }
    }
}
