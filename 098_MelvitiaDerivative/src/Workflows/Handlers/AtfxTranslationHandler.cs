/*
 * Runs the ATFX workflow in order: build the export object, register the translation, poll its
 * status, then download the output. A failure at any step ends the run with a failed
 * WorkflowResult carrying the request's output path. The options id from the builder flows to both
 * the monitor and the TranslationResult, so the matching manifest item and output are used.
 * Everything after the input checks runs inside the exception handler, so exceptions also become a
 * failed result.
 */
#nullable enable
using System;
using System.Threading;
using System.Threading.Tasks;
using Melvitia.Derivative.Workflows.Interfaces;
using Melvitia.Derivative.Workflows.Models;

namespace Melvitia.Derivative.Workflows.Handlers;

/// <summary>
/// Handles ATFX translation workflow.
/// </summary>
public sealed class AtfxTranslationHandler : ITranslationWorkflowHandler
{
    private readonly IExportBuilder _exportBuilder;
    private readonly IAtfxTranslationRegistrar _registrar;
    private readonly IStatusMonitor _monitor;
    private readonly IFileProcessor _fileProcessor;
    private readonly IDerivativeExceptionHandler _exceptionHandler;

    public AtfxTranslationHandler(
        IExportBuilder exportBuilder,
        IAtfxTranslationRegistrar registrar,
        IStatusMonitor monitor,
        IFileProcessor fileProcessor,
        IDerivativeExceptionHandler exceptionHandler)
    {
        _exportBuilder = exportBuilder;
        _registrar = registrar;
        _monitor = monitor;
        _fileProcessor = fileProcessor;
        _exceptionHandler = exceptionHandler;
    }

    public string SupportedTranslationType => "ATFX";

    public async Task<WorkflowResult> ExecuteAsync(
        TranslationRequest request,
        CancellationToken cancellationToken)
    {
        // These checks run before the exception handler, so a wrong type or a missing design URN
        // fails without any log entry.
        if (!string.Equals(request.TranslationType, "ATFX", StringComparison.OrdinalIgnoreCase))
        {
            return WorkflowResult.FromAtfxResult(false, request.OutputPath);
        }

        if (string.IsNullOrEmpty(request.DesignUrn))
        {
            return WorkflowResult.FromAtfxResult(false, request.OutputPath);
        }

        // This context is used only for the log entry if a step throws; it lists the request
        // fields that identify the run.
        var context = new { request.DesignUrn, request.TranslationType, request.OutputPath, request.FileName };

        return await _exceptionHandler.ExecuteAsync(
            () => ExecuteImplAsync(request, cancellationToken),
            WorkflowResult.FromAtfxResult(false, request.OutputPath),
            "ATFX translation",
            context)
            .ConfigureAwait(false);
    }

    private async Task<WorkflowResult> ExecuteImplAsync(
        TranslationRequest request,
        CancellationToken cancellationToken)
    {
        // Build export object
        var exportObject = _exportBuilder.BuildExportObject("ATFX", request.CustomParameters, out var optionsId);
        // Null means the builder rejected the type or its own exception handler caught an error.
        // Unparsable "advanced" options do not cause this; they only leave the options out.
        if (exportObject == null)
        {
            return WorkflowResult.FromAtfxResult(false, request.OutputPath);
        }

        // Register translation
        if (!await _registrar.RegisterTranslationAsync(request.DesignUrn, exportObject, request.CustomParameters, cancellationToken)
                .ConfigureAwait(false))
        {
            return WorkflowResult.FromAtfxResult(false, request.OutputPath);
        }

        // Monitor status
        var status = await _monitor.MonitorStatusAsync(request.DesignUrn, "ATFX", optionsId, cancellationToken)
            .ConfigureAwait(false);
        // Timeout and Failed results both end the run here. A success without a manifest item is
        // also treated as failure, because the output URN comes from that item.
        if (!status.IsSuccess || status.ManifestItem == null)
        {
            return WorkflowResult.FromAtfxResult(false, request.OutputPath);
        }

        // Process output
        var translationResult = TranslationResult.Create(status.ManifestItem.Urn ?? string.Empty, status.ManifestItem,
            optionsId);
        var (success, outputPath) = await _fileProcessor.ProcessOutputAsync(translationResult, request.FileName,
            request.OutputPath, cancellationToken).ConfigureAwait(false);

        // success and outputPath come straight from the file processor, so on success the path is
        // the file that was written.
        return WorkflowResult.FromAtfxResult(success, outputPath);
    }
}
