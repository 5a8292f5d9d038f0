/*
 * Pairs a feedback header with its content text.
 */
namespace TorleLor.Shared.DTO;

public record FeedbackDto(string FeedbackHeader, string FeedbackContent);
