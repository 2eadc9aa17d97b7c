/*
 * Holds fixed sample data for the mocked backend: a chat history with messages of four
 * ChatMessageType kinds, and three users with their login outcome, account, trips and chat. Find
 * is the one lookup into the user list, and an unknown name gets a freshly made user whose login
 * fails, never null. Every timestamp is computed from DateTime.UtcNow once, when the class is
 * first used, so the values drift further into the past while the app keeps running.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EllaRen.Mocking.Providers.Enums;
using MDTWeb.Enums;
using MDTWeb.Models;
using MDTWeb.Models.Chat;

namespace EllaRen.Mocking.Providers
{
    /// <summary>
    /// The mocked backend's drivers: "driver" signs in with trips and chat, "wrong" fails to sign
    /// in, "empty" signs in without trips or chat.
    /// </summary>
    public static class TestData
    {
        /// <summary>
        /// Ties the chat to the driver: every message's UserId and the driver account's Id use it,
        /// so changing it keeps them matched.
        /// </summary>
        private const int DriverId = 1;

        /// <summary>
        /// Four messages ordered oldest to newest, from three hours to thirty minutes before first
        /// use: a received and a sent message, a question with Yes and No options and no responses
        /// yet, and a vehicle checklist. Child entries repeat their parent's Id in MessageId or
        /// DriverCheckListId, so new entries must keep those numbers in step.
        /// </summary>
        public static List<ChatMessage> TestChatMessages { get; } = new List<ChatMessage>
        {
            new ChatMessage { Id = 1, UserId = DriverId, MessageType = (int)ChatMessageType.ReceivedChatMessage, Message = "Good morning, your shift starts at 8.", LastUpdated = DateTime.UtcNow.AddHours(-3), LastSendTime = DateTime.UtcNow.AddHours(-3) },
            new ChatMessage { Id = 2, UserId = DriverId, MessageType = (int)ChatMessageType.SentChatMessage, Message = "On my way.", LastUpdated = DateTime.UtcNow.AddHours(-2), LastSendTime = DateTime.UtcNow.AddHours(-2) },
            new ChatMessage
            {
                Id = 3, UserId = DriverId, MessageType = (int)ChatMessageType.DriverMessage, Message = "Can you take an extra trip at 14:00?", LastUpdated = DateTime.UtcNow.AddHours(-1), LastSendTime = DateTime.UtcNow.AddHours(-1),
                DriverResponses = new List<DriverResponse>(),
                ResponseOptions = new List<DriverResponseOption>
                {
                    new DriverResponseOption { Id = 1, MessageId = 3, Message = "Yes" },
                    new DriverResponseOption { Id = 2, MessageId = 3, Message = "No" }
                }
            },
            new ChatMessage
            {
                Id = 4, UserId = DriverId, MessageType = (int)ChatMessageType.DriverCheckList, Message = "Vehicle check", LastUpdated = DateTime.UtcNow.AddMinutes(-30), LastSendTime = DateTime.UtcNow.AddMinutes(-30),
                DriverCheckListItems = new List<DriverCheckListItem>
                {
                    new DriverCheckListItem
                    {
                        // The four checklist items cover the four MessageItemType kinds; only the
                        // two choice items carry AnswerOptions, numbered by Order from 1, and the
                        // first option of the single-choice item is marked IsDefault.
                        Id = 1, DriverCheckListId = 4, Type = (int)MessageItemType.SingleChoice, Message = "Are the tyres in order?",
                        AnswerOptions = new List<DriverCheckListAnswerOption>
                        {
                            new DriverCheckListAnswerOption { Id = 1, DriverCheckListItemId = 1, AnswerOption = "Yes", IsDefault = true, Order = 1 },
                            new DriverCheckListAnswerOption { Id = 2, DriverCheckListItemId = 1, AnswerOption = "No", Order = 2 }
                        }
                    },
                    new DriverCheckListItem
                    {
                        Id = 2, DriverCheckListId = 4, Type = (int)MessageItemType.MultipleChoice, Message = "What is on board?",
                        AnswerOptions = new List<DriverCheckListAnswerOption>
                        {
                            new DriverCheckListAnswerOption { Id = 3, DriverCheckListItemId = 2, AnswerOption = "First aid kit", Order = 1 },
                            new DriverCheckListAnswerOption { Id = 4, DriverCheckListItemId = 2, AnswerOption = "Wheelchair ramp", Order = 2 },
                            new DriverCheckListAnswerOption { Id = 5, DriverCheckListItemId = 2, AnswerOption = "Fire extinguisher", Order = 3 }
                        }
                    },
                    new DriverCheckListItem { Id = 3, DriverCheckListId = 4, Type = (int)MessageItemType.NumericInput, Message = "Odometer reading" },
                    new DriverCheckListItem { Id = 4, DriverCheckListId = 4, Type = (int)MessageItemType.FreeInput, Message = "Remarks" }
                }
            }
        };

        /// <summary>
        /// All three users share one password, and "wrong" carries a Failed LoginActionResult
        /// despite having it.
        /// </summary>
        private static readonly List<TestUser> Users = new List<TestUser>
        {
            new TestUser
            {
                // The trips share ShiftId 1 with the account. Trip 1 has coordinates for both ends
                // and a traveler phone; trips 2 and 3 share CombinationNumber 7 and the same
                // pickup address and time, have no coordinates, and carry a phone only at pickup
                // and only at drop-off respectively. Chat points at the same list as
                // TestChatMessages, so a change through one shows in the other.
                UserName = "driver", Password = "password1", LoginActionResult = LoginActionResult.Succeeded,
                AccountInfo = new UserAccount { Id = DriverId, FirstName = "Dana", LastName = "Driver", UnitName = "Bus 12", ShiftId = 1, Email = "dana.driver@example.com" },
                Trips = new List<Trip>
                {
                    new Trip { Id = 1, OrderNumber = 1001, Status = (int)TripStatus.Pending, ShiftId = 1, TravelerName = "Mia Jansen", TravelerPhone = "+31201234567", PickUpAddress = "Damrak 1", PickUpLocation = "Amsterdam", PickUpLatitude = 52.376, PickUpLongitude = 4.896, DropOffAddress = "Museumplein 6", DropOffLocation = "Amsterdam", DropOffLatitude = 52.358, DropOffLongitude = 4.881, PickUpTime = DateTime.UtcNow.AddMinutes(40), LastUpdated = DateTime.UtcNow, LastSendTime = DateTime.UtcNow },
                    new Trip { Id = 2, OrderNumber = 1002, Status = (int)TripStatus.Accepted, ShiftId = 1, CombinationNumber = 7, TravelerName = "Noah de Vries", PickUpPhone = "+31207654321", PickUpAddress = "Stationsplein 1", PickUpLocation = "Haarlem", DropOffAddress = "Grote Markt 2", DropOffLocation = "Haarlem", PickUpTime = DateTime.UtcNow.AddHours(1), Comment = "Wheelchair", LastUpdated = DateTime.UtcNow },
                    new Trip { Id = 3, OrderNumber = 1003, Status = (int)TripStatus.Accepted, ShiftId = 1, CombinationNumber = 7, TravelerName = "Emma Bakker", DropOffPhone = "+31209876543", PickUpAddress = "Stationsplein 1", PickUpLocation = "Haarlem", DropOffAddress = "Zijlweg 10", DropOffLocation = "Haarlem", PickUpTime = DateTime.UtcNow.AddHours(1), LastUpdated = DateTime.UtcNow }
                },
                Chat = TestChatMessages
            },
            new TestUser { UserName = "wrong", Password = "password1", LoginActionResult = LoginActionResult.Failed },
            new TestUser
            {
                UserName = "empty", Password = "password1", LoginActionResult = LoginActionResult.Succeeded,
                AccountInfo = new UserAccount { Id = 3, FirstName = "Eli", LastName = "Empty", Email = "eli.empty@example.com" }
            }
        };

        /// <summary>
        /// An unknown user name gets a user whose login fails.
        /// </summary>
        public static TestUser Find(string userName)
        {
            // Matching is exact and case-sensitive. The user made for an unknown name has no
            // password, account or trips set here and is created anew on each call.
            return Users.FirstOrDefault(it => it.UserName == userName) ?? new TestUser { UserName = userName, LoginActionResult = LoginActionResult.Failed };
        }
    }
}
