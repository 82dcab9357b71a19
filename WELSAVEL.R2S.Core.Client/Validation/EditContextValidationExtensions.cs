/*
 * Validates an edit context's model in two passes, first with data-annotation attributes and then
 * with the Codify validation utility. Both sets of errors are gathered into one message store
 * before the form is told that its validation state changed.
 */
namespace WELSAVEL.R2S.Core.Client.Validation;

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;
using Codify.Common.Validation;
using Microsoft.AspNetCore.Components.Forms;

public static partial class EditContextValidationExtensions
{
    private static readonly ConcurrentDictionary<(Type, string), PropertyInfo?> propertyInfoCache = new();

    private static void ValidateModel(EditContext editContext, ValidationMessageStore messages)
    {
        var validationContext = new ValidationContext(editContext.Model);
        var results = new List<ValidationResult>();

        // Validate using DataAnnotations
        _ = Validator.TryValidateObject(editContext.Model, validationContext, results, true);

        // The store is cleared after the attribute pass and before any message is added, so it
        // holds only this run's messages.
        messages.Clear();

        foreach (var validationResult in results)
        {
            // Results with no member names attach to the model under an empty field name, so they
            // still appear as model-level errors.
            if (!validationResult.MemberNames.Any())
            {
                messages.Add(new FieldIdentifier(editContext.Model, string.Empty),
                    validationResult.ErrorMessage ?? string.Empty);
            }
            else
            {
                foreach (var memberName in validationResult.MemberNames)
                {
                    messages.Add(editContext.Field(memberName), validationResult.ErrorMessage ?? string.Empty);
                }
            }
        }

        // Validate using Codify Validation
        var errors = ValidationUtility.GetErrors(editContext.Model).FlattenValidationErrors();
        foreach (var error in errors)
        {
            // Each Codify error is keyed on its own Entity, which need not be the form model.
            messages.Add(new FieldIdentifier(error.Entity, error.PropertyName ?? string.Empty), error.Message);
        }

        // This is raised last, so listeners see the complete message set.
        editContext.NotifyValidationStateChanged();
    }
}
