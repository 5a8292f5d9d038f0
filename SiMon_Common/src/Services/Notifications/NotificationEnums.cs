/*
 * Enums for the notification insert order, the answers to question notifications and the kinds of
 * text notification.
 */
using CommunityToolkit.Mvvm.Messaging;

namespace SiMon_Common.Services.Notifications;


public enum NotificationManagerInsertDirection { TopToBottom, BottomToTop };
public enum QuestionNotificationResult { Positive, Negative, Cancel };
public enum NotificationType { Information, Success, Warning, Error };
