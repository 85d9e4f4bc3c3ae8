/*
 * Data holder for a mail template: subject, body, template text, type code and a subject-append
 * flag.
 */
namespace Models.Authorization_Net
{
    public class EmailTemplateDto
    {
        public string Subject { get; set; }
        public string Body { get; set; }
        public string MessageTemplate { get; set; }
        public bool SubjectAppendCode { get; set; }
        public int EmailTemplateTypeCode { get; set; }
    }
}
