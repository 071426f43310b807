/*
 * Declares an error reporter: Init takes the platform config, setters attach a token, user name
 * and custom data, and the other members submit logs, exceptions and errors.
 */
using System;

namespace Cymetec
{
    public interface IErrorReporter
    {
        
        void Init(CymetecPlatformConfig config);
        void Log(string message);
        void SetTitanToken(string titanToken);
        void SetCustomData(string category, string attributeName, string attributeValue);
        void SetUserName(string username);
        void ReportException(Exception exception);
        void ReportError(string condition, string stackTrace, string type);
    }
}
