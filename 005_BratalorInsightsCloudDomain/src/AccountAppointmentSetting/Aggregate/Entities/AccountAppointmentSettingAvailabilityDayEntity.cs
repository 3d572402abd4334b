/*
 * Represents one weekday's availability: a day id that must parse as a DayOfWeek, plus a non-empty
 * list of non-overlapping time blocks ordered by start. The constructor sets Id first. It then
 * builds block value objects from the model and has ValidateNoOverlapAndOrderBlocks sort and
 * overlap-check them. The result goes to the Blocks setter, which rejects null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Aggregate.ValueObjects;
using Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Exceptions;
using Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Models;
using Bratalor.Insights.Cloud.Domain.Common.Validators;

namespace Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Aggregate.Entities
{
    public class AccountAppointmentSettingAvailabilityDayEntity
    {
        private AccountAppointmentSettingAvailabilityDayEntity()
        {
        }

        public AccountAppointmentSettingAvailabilityDayEntity(AccountAppointmentSettingAvailabilityDayModel model)
        {
            Id = model.Id;
            Blocks = ValidateNoOverlapAndOrderBlocks(model.Blocks?.Select(b => new AccountAppointmentSettingAvailabilityDayBlockValueObject(b)), model.Id);
        }

        private string id;
        public string Id
        {
            get => id;
            private set
            {
                RequiredStringValidator.Validate(value, nameof(Id));
                // The parsed value is discarded, so the call exists only to throw when the id is
                // not a DayOfWeek name or number. The parse is case-sensitive, so Monday passes
                // and monday throws.
                Enum.Parse(typeof(DayOfWeek), value);
                id = value;
            }
        }

        private IEnumerable<AccountAppointmentSettingAvailabilityDayBlockValueObject> blocks;
        public IEnumerable<AccountAppointmentSettingAvailabilityDayBlockValueObject> Blocks
        {
            get => blocks;
            private set
            {
                // A missing or empty block list from the model arrives here as null, because
                // ValidateNoOverlapAndOrderBlocks maps both to null. It therefore raises this
                // ArgumentNullException rather than the empty-list message below.
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(Blocks));
                }
                
                if (!value.Any())
                {
                    throw new ArgumentException("Blocks must have at least one entry.");
                }

                blocks = value;
            }
        }

        private IEnumerable<AccountAppointmentSettingAvailabilityDayBlockValueObject> ValidateNoOverlapAndOrderBlocks(IEnumerable<AccountAppointmentSettingAvailabilityDayBlockValueObject> blocks, string dayId)
        {
            if (blocks == null || !blocks.Any())
            {
                return null;
            }

            // ToList fixes the sorted order and runs the block construction once, so the later
            // Count and ElementAt calls do not rebuild the value objects.
            blocks = blocks.OrderBy(b => b.Start.Ticks).ToList();

            if (blocks.Count() == 1)
            {
                return blocks;
            }

            // Once the blocks are sorted by start, comparing neighbours is enough: if a block
            // overlaps any later block, it also overlaps the block right after it. A block whose
            // End equals the next Start passes.
            for (var i = 0; i < blocks.Count() - 1; i++)
            {
                if (blocks.ElementAt(i).End.Ticks > blocks.ElementAt(i + 1).Start.Ticks)
                {
                    throw new InvalidAccountAppointmentSettingAvailabilityDayBlocksOverlapException($"Blocks overlaped for the day {dayId}. Overlap found between two slots {blocks.ElementAt(i).Start}-{blocks.ElementAt(i).End} and {blocks.ElementAt(i+ 1).Start}-{blocks.ElementAt(i+ 1).End}");
                }
            }

            return blocks;
        }
    }
}
