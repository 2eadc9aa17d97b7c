/*
 * Every message belongs to user 7, and the four are stamped one minute apart from the given time,
 * so the latest is lastUpdated plus three minutes. Child objects carry their own ids, 21 to 33,
 * which are kept apart from the message ids 1 to 4. They carry no parent ids, and the read-back
 * tests expect those to be filled in.
 */
using System;
using System.Collections.Generic;
using MDTWeb.Enums;
using MDTWeb.Models.Chat;

namespace EllaRen.Tests.Storage
{
    /// <summary>
    /// Chat messages for the storage tests: a received message, a driver message with its options
    /// and response, and a checklist with an item, its option and an answer.
    /// </summary>
    public static class ChatStorage
    {
        /// <summary>
        /// A new list is built on each call, so a test can store or change the objects without
        /// touching another test's copy.
        /// </summary>
        public static List<ChatMessage> Messages(DateTime lastUpdated) => new List<ChatMessage>
        {
            new ChatMessage { Id = 1, UserId = 7, MessageType = (int)ChatMessageType.ReceivedChatMessage, Message = "Hello", LastUpdated = lastUpdated },
            new ChatMessage
            {
                Id = 2, UserId = 7, MessageType = (int)ChatMessageType.DriverMessage, Message = "Extra trip?", LastUpdated = lastUpdated.AddMinutes(1),
                ResponseOptions = new List<DriverResponseOption> { new DriverResponseOption { Id = 21, Message = "Yes" }, new DriverResponseOption { Id = 22, Message = "No" } },
                DriverResponses = new List<DriverResponse> { new DriverResponse { Id = 23 } }
            },
            new ChatMessage
            {
                Id = 3, UserId = 7, MessageType = (int)ChatMessageType.DriverCheckList, Message = "Vehicle check", LastUpdated = lastUpdated.AddMinutes(2), Submitted = true,
                DriverCheckListItems = new List<DriverCheckListItem>
                {
                    new DriverCheckListItem
                    {
                        // The single answer value points at option 32 by id and repeats its text;
                        // the read-back test checks it as the triple 31, 32, "Yes".
                        Id = 31, Type = (int)MessageItemType.SingleChoice, Message = "Tyres fine?",
                        AnswerOptions = new List<DriverCheckListAnswerOption> { new DriverCheckListAnswerOption { Id = 32, AnswerOption = "Yes", Order = 1 } },
                        AnswerValues = new List<DriverCheckListAnswerValue> { new DriverCheckListAnswerValue { Id = 33, DriverCheckListAnswerOptionId = 32, AnswerValue = "Yes" } }
                    }
                }
            },
            new ChatMessage { Id = 4, UserId = 7, MessageType = (int)ChatMessageType.SentChatMessage, Message = "On my way", LastUpdated = lastUpdated.AddMinutes(3) }
        };
    }
}
