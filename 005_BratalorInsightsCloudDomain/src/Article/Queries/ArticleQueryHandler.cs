/*
 * Answers article queries by reading articles through the article reader and, for the detailed and
 * per-client views, joining in tags, client article records, recommendations, question results and
 * products from the other query handlers. Articles read here pass through
 * ArticlePropertyCalculator before they are returned, except in the by-version lookup. Unpaged
 * reads follow continuation tokens, and chunks of Ids, until the reader stops returning a token,
 * and collect every item in memory. The detailed view wraps each recommendation and then runs
 * three naming passes over the wrappers. Each pass fills a dictionary keyed by the dotted reason
 * or source id and copies matching names back. Several methods write into the query object they
 * receive (UtcNow, Ids, ExcludeIds, PageParameters), so a caller that reuses one sees those
 * changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.Article.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Article.Models;
using Bratalor.Insights.Cloud.Domain.ArticleProduct.Queries;
using Bratalor.Insights.Cloud.Domain.ArticleQuestionResult.Models;
using Bratalor.Insights.Cloud.Domain.ArticleQuestionResult.Queries;
using Bratalor.Insights.Cloud.Domain.ArticleRecommendation.Models;
using Bratalor.Insights.Cloud.Domain.ArticleRecommendation.Queries;
using Bratalor.Insights.Cloud.Domain.ArticleTag.Queries;
using Bratalor.Insights.Cloud.Domain.Distributor.Models;
using Bratalor.Insights.Cloud.Domain.Distributor.Queries;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Models;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Queries;
using Bratalor.Insights.Cloud.Domain.Question.Queries;
using Bratalor.Insights.Cloud.Domain.QuestionnaireResult;
using Bratalor.Insights.Cloud.Domain.Question.Models;
using Bratalor.Insights.Cloud.Domain.QuestionOption.Models;
using Bratalor.Insights.Cloud.Domain.QuestionOptionGroup.Models;
using Bratalor.Insights.Cloud.Domain.Article.CalculatedProperties;
using Bratalor.Insights.Cloud.Domain.ClientArticle.Models;
using Bratalor.Insights.Cloud.Domain.ClientArticle.Queries;
using Bratalor.Insights.Cloud.Domain.ClientArticle.Infrastructure;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Insights.Cloud.Domain.Questionnaire.Queries;
using Bratalor.Insights.Cloud.Domain.Questionnaire.Models;
using Bratalor.Insights.Cloud.Domain.Program.Queries;
using Bratalor.Insights.Cloud.Domain.Program.Models;

namespace Bratalor.Insights.Cloud.Domain.Article.Queries
{
    public class ArticleQueryHandler : IArticleQueryHandler
    {
        /// <summary>
        /// The two readers query article and client article data directly; the query handlers
        /// supply the related tags, question results, products, recommendations, distributors,
        /// questions, programs and questionnaires used to enrich the results.
        /// </summary>
        private readonly IArticleReader articleReader;
        private readonly IArticleTagQueryHandler articleTagQueryHandler;
        private readonly IClientArticleReader clientArticleReader;
        private readonly IArticleQuestionResultQueryHandler articleQuestionResultQueryHandler;
        private readonly IArticleProductQueryHandler articleProductQueryHandler;
        private readonly IArticleRecommendationQueryHandler articleRecommendationQueryHandler;
        private readonly IDistributorProductQueryHandler distributorProductQueryHandler;
        private readonly IDistributorQueryHandler distributorQueryHandler;
        private readonly IQuestionQueryHandler questionQueryHandler;
        private readonly IProgramQueryHandler programQueryHandler;
        private readonly IQuestionnaireQueryHandler questionnaireQueryHandler;

        /// <summary>
        /// Only stores the injected dependencies; nothing is checked here, so a missing dependency
        /// shows up only when a method that uses it runs.
        /// </summary>
        public ArticleQueryHandler(IArticleReader articleReader,
            IArticleTagQueryHandler articleTagQueryHandler,
            IClientArticleReader clientArticleReader,
            IArticleQuestionResultQueryHandler articleQuestionResultQueryHandler,
            IArticleProductQueryHandler articleProductQueryHandler,
            IArticleRecommendationQueryHandler articleRecommendationQueryHandler,
            IDistributorProductQueryHandler distributorProductQueryHandler,
            IDistributorQueryHandler distributorQueryHandler,
            IQuestionQueryHandler questionQueryHandler,
            IProgramQueryHandler programQueryHandler,
            IQuestionnaireQueryHandler questionnaireQueryHandler)
        {
            this.articleReader = articleReader;
            this.articleTagQueryHandler = articleTagQueryHandler;
            this.clientArticleReader = clientArticleReader;
            this.articleQuestionResultQueryHandler = articleQuestionResultQueryHandler;
            this.articleProductQueryHandler = articleProductQueryHandler;
            this.articleRecommendationQueryHandler = articleRecommendationQueryHandler;
            this.distributorProductQueryHandler = distributorProductQueryHandler;
            this.distributorQueryHandler = distributorQueryHandler;
            this.questionQueryHandler = questionQueryHandler;
            this.programQueryHandler = programQueryHandler;
            this.questionnaireQueryHandler = questionnaireQueryHandler;
        }

        public async Task<ArticleModel> HandleAsync(ArticleGetByIdQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The reader returns the stored article, and the calculator then fills in its
            // calculated properties on that same object before it is returned.
            var result = await articleReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
            ArticlePropertyCalculator.AddProperties(result);
            return result;
        }

        public async Task<ArticleWithDetailsModel> HandleAsync(ArticleGetByIdWithDetailsQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Builds the composite result step by step: the article first, then tags, then the
            // client-specific parts, which are left unset when their inputs are missing.
            var result = new ArticleWithDetailsModel();

            // Goes through the public by-id handler, so the article already carries its calculated
            // properties; if the article does not exist, the exception from that call ends the
            // whole request.
            result.Article = await HandleAsync(new ArticleGetByIdQuery() { Id = query.Id }).ConfigureAwait(false);

            // Tags are fetched only when the article lists some, and in one unpaged query, so
            // ArticleTags stays unset for an article without tags.
            if (result.Article.Tags != null && result.Article.Tags.Any())
            {
                var articleTagGetAllResult = await articleTagQueryHandler.HandleAsync(new ArticleTag.Queries.ArticleTagGetAllQuery
                {
                    Ids = result.Article.Tags,
                    Paged = false
                }).ConfigureAwait(false);

                result.ArticleTags = articleTagGetAllResult.Items;
            }

            // Client article and recommendations are both per account and per client, so they are
            // loaded only when both ids are given; otherwise the result holds just the article and
            // its tags.
            if (!string.IsNullOrEmpty(query.ClientId) && !string.IsNullOrEmpty(query.AccountId))
            {
                try
                {
                    // Client article ids are composed as ClientId.ArticleId; for example client c1
                    // and article a9 give the id c1.a9.
                    result.ClientArticle = await clientArticleReader.HandleAsync(new ClientArticleGetByIdQuery
                    {
                        AccountId = query.AccountId,
                        Id = $"{query.ClientId}.{query.Id}"
                    }).ConfigureAwait(false);
                }
                catch (ObjectNotFoundException)
                {                        
                }

                // Add Recommendations with Details
                var articleRecommendations = (await articleRecommendationQueryHandler.HandleAsync(new ArticleRecommendation.Queries.ArticleRecommendationGetAllQuery
                {
                    AccountId = query.AccountId,
                    ArticleId = query.Id,
                    ClientId = query.ClientId,
                    Paged = false
                }).ConfigureAwait(false)).Items;

                // With no recommendations for this client and article, Recommendations stays unset
                // and none of the naming passes run.
                if (articleRecommendations != null && articleRecommendations.Any())
                {
                    // Each recommendation is wrapped so the naming passes can add ReasonName,
                    // ReasonTypeName and SourceName beside the stored recommendation.
                    var articleRecommendationsWithDetails = articleRecommendations.Select((ArticleRecommendationModel a) => new ArticleRecommendationWithDetailsModel { ArticleRecommendation = a }).ToList();

                    // The three passes fill separate fields and share no state, so their order
                    // does not change the result. The reason type pass throws
                    // ObjectNotFoundException for any reason type other than ShoppingList or
                    // QuestionnaireResult, and that fails the whole call.
                    await AddArticleRecommendationReasonNamesAsync(articleRecommendationsWithDetails, query.Language).ConfigureAwait(false);
                    AddArticleRecommendationReasonTypeNames(articleRecommendationsWithDetails, query.Language);
                    await AddArticleSourceNamesAsync(articleRecommendationsWithDetails, query.Language).ConfigureAwait(false);

                    result.Recommendations = articleRecommendationsWithDetails;
                }
            }

            return result;
        }

        /// <summary>
        /// Resolves display names for reason ids through two lookups, distributor products and
        /// question results, which both add to one shared dictionary keyed by the full reason id.
        /// </summary>
        private async Task AddArticleRecommendationReasonNamesAsync(List<ArticleRecommendationWithDetailsModel> articleRecommendationsWithDetails, string language)
        {
            if (articleRecommendationsWithDetails == null || !articleRecommendationsWithDetails.Any())
            {
                return;
            }

            var reasonNameDictionary = new Dictionary<string, string>();

            // The product pass only takes ids starting with distributors. and the question pass
            // only ids starting with questions., so neither adds a key the other one does.
            await AddProductsToReasonNameDictionaryAsync(articleRecommendationsWithDetails, reasonNameDictionary, language).ConfigureAwait(false);
            await AddQuestionResultsToReasonNameDictionaryAsync(articleRecommendationsWithDetails, reasonNameDictionary, language).ConfigureAwait(false);

            foreach (var articleRecommendationWithDetails in articleRecommendationsWithDetails)
            {
                // A reason id that neither lookup could name leaves ReasonName unset. A name is
                // only copied when the key rebuilt during the lookup equals the stored reason id
                // exactly.
                if (reasonNameDictionary.ContainsKey(articleRecommendationWithDetails.ArticleRecommendation.Reason.Id))
                {
                    articleRecommendationWithDetails.ReasonName = reasonNameDictionary[articleRecommendationWithDetails.ArticleRecommendation.Reason.Id];
                }
            }
        }

        /// <summary>
        /// Resolves display names for source ids through a questionnaire pass and then a program
        /// run pass, both writing into one dictionary keyed by the full source id.
        /// </summary>
        private async Task AddArticleSourceNamesAsync(List<ArticleRecommendationWithDetailsModel> articleRecommendationsWithDetails, string language)
        {
            if (articleRecommendationsWithDetails == null || !articleRecommendationsWithDetails.Any())
            {
                return;
            }

            var sourceNameDictionary = new Dictionary<string, string>();

            // Questionnaires are looked up first; the program run pass skips any source id that
            // already has a name.
            await AddQuestionnairesToSourceNameDictionaryAsync(articleRecommendationsWithDetails, sourceNameDictionary, language).ConfigureAwait(false);
            await AddProgramRunsToSourceNameDictionaryAsync(articleRecommendationsWithDetails, sourceNameDictionary, language).ConfigureAwait(false);

            foreach (var articleRecommendationWithDetails in articleRecommendationsWithDetails)
            {
                if (sourceNameDictionary.ContainsKey(articleRecommendationWithDetails.ArticleRecommendation.Source.Id))
                {
                    articleRecommendationWithDetails.SourceName = sourceNameDictionary[articleRecommendationWithDetails.ArticleRecommendation.Source.Id];
                }
            }
        }

        /// <summary>
        /// Names program run sources. The first dotted segment of a source id is a plural
        /// collection name; GetProgramId turns it into a program id, and the program's Name becomes
        /// the source name.
        /// </summary>
        private async Task AddProgramRunsToSourceNameDictionaryAsync(List<ArticleRecommendationWithDetailsModel> articleRecommendationsWithDetails, Dictionary<string, string> sourceNameDictionary, string language)
        {
            if (articleRecommendationsWithDetails == null || !articleRecommendationsWithDetails.Any())
            {
                return;
            }

            // Get Source Ids
            var sourceIds = articleRecommendationsWithDetails.Select(a => a.ArticleRecommendation.Source.Id).Select(a => a.Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries)[0]).Distinct().ToList();

            // PluralName to Program Id
            var pluralNameToProgramIdDictionary = new Dictionary<string, string>();

            foreach (var sourceId in sourceIds)
            {
                // A segment that is not one of the four known plural names gives null and is left
                // out, so questionnaire sources never reach the program query.
                var programId = GetProgramId(sourceId);
                if (programId != null)
                {
                    // sourceIds is already distinct, so Add never meets a key twice.
                    pluralNameToProgramIdDictionary.Add(sourceId, programId);
                }
            }

            // With no program run sources there is nothing to look up, and the program query is
            // not called.
            if (!pluralNameToProgramIdDictionary.Any())
            {
                return;
            }

            // Loads all needed programs in one call in the requested language, keyed later by
            // program id.
            var programs = await programQueryHandler.HandleAsync(new ProgramGetAllWithCacheQuery
            {
                Ids = pluralNameToProgramIdDictionary.Values.ToList(),
                Language = language
            }).ConfigureAwait(false);

            if (programs == null || !programs.Any())
            {
                return;
            }

            // Indexes the returned programs by Id; ToDictionary throws if two returned programs
            // share an Id.
            var programIdWithProgramDictionary = programs.ToDictionary(p => p.Id);

            foreach (var articleRecommendationWithDetails in articleRecommendationsWithDetails)
            {
                // Source ids named by the questionnaire pass are left as they are. Each remaining
                // one is split again to find its program through the plural-name map; a program
                // that was not returned leaves the source unnamed.
                if (!sourceNameDictionary.ContainsKey(articleRecommendationWithDetails.ArticleRecommendation.Source.Id))
                {
                    var sourceId = articleRecommendationWithDetails.ArticleRecommendation.Source.Id.Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries)[0];

                    if (pluralNameToProgramIdDictionary.ContainsKey(sourceId))
                    {
                        var programId = pluralNameToProgramIdDictionary[sourceId];

                        if (programIdWithProgramDictionary.ContainsKey(programId))
                        {
                            var name = programIdWithProgramDictionary[programId].Name;
                            sourceNameDictionary.Add(articleRecommendationWithDetails.ArticleRecommendation.Source.Id, name);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fixed mapping from a program run collection name to its program id, by exact and
        /// case-sensitive match; any other value gives null.
        /// </summary>
        private string GetProgramId(string programRunPluralName)
        {
            switch (programRunPluralName)
            {
                case "advancedfoodprogramruns":
                    return "advancedfood";
                case "basicfoodprogramruns":
                    return "basicfood";
                case "compassprogramruns":
                    return "compass";
                case "methylationprogramruns":
                    return "methylation";
                default:
                    return null;
            }
        }

        /// <summary>
        /// Names questionnaire result sources. Only source ids starting with questionnaireresults.
        /// take part, and their second dotted segment is used as the questionnaire id.
        /// </summary>
        private async Task AddQuestionnairesToSourceNameDictionaryAsync(List<ArticleRecommendationWithDetailsModel> articleRecommendationsWithDetails, Dictionary<string, string> sourceNameDictionary, string language)
        {
            if (articleRecommendationsWithDetails == null || !articleRecommendationsWithDetails.Any())
            {
                return;
            }

            // Get Source Ids
            var questionnaireIds = articleRecommendationsWithDetails.Where(a => a.ArticleRecommendation.Source.Id.StartsWith("questionnaireresults.")).Select(a => a.ArticleRecommendation.Source.Id.Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries)[1]).Distinct().ToList();

            if (questionnaireIds == null || !questionnaireIds.Any())
            {
                return;
            }

            // Fetches all referenced questionnaires in one unpaged query.
            var questionnairesResult = await questionnaireQueryHandler.HandleAsync(new QuestionnaireGetAllQuery
            {
                Ids = questionnaireIds,
                Paged = false
            }).ConfigureAwait(false);

            var questionnaires = questionnairesResult.Items;

            if (questionnaires == null || !questionnaires.Any())
            {
                return;
            }

            // Indexes the questionnaires by Id so that each recommendation can look up its
            // questionnaire's Name; a questionnaire that was not returned leaves that source
            // unnamed.
            var questionnaireDictionary = questionnaires.ToDictionary(q => q.Id);

            foreach (var articleRecommendationWithDetails in articleRecommendationsWithDetails)
            {
                if (!sourceNameDictionary.ContainsKey(articleRecommendationWithDetails.ArticleRecommendation.Source.Id))
                {
                    if (articleRecommendationWithDetails.ArticleRecommendation.Source.Id.StartsWith("questionnaireresults."))
                    {
                        var sourceId = articleRecommendationWithDetails.ArticleRecommendation.Source.Id.Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries)[1];

                        if (questionnaireDictionary.ContainsKey(sourceId))
                        {
                            var name = questionnaireDictionary[sourceId].Name;
                            sourceNameDictionary.Add(articleRecommendationWithDetails.ArticleRecommendation.Source.Id, name);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gives each recommendation a fixed label for its reason type. Unlike the other passes
        /// this one needs no query, and the language argument is passed on but not used.
        /// </summary>
        private void AddArticleRecommendationReasonTypeNames(List<ArticleRecommendationWithDetailsModel> articleRecommendationsWithDetails, string language)
        {
            if (articleRecommendationsWithDetails == null || !articleRecommendationsWithDetails.Any())
            {
                return;
            }

            var reasonTypeNameDictionary = new Dictionary<ArticleRecommendationReasonEnum, string>();

            // Every distinct reason type present gets a label; an unsupported type throws there,
            // so the loop below always finds the key.
            AddToReasonTypeNameDictionary(articleRecommendationsWithDetails, reasonTypeNameDictionary, language);

            foreach (var a in articleRecommendationsWithDetails)
            {
                if (reasonTypeNameDictionary.ContainsKey(a.ArticleRecommendation.Reason.Type))
                {
                    a.ReasonTypeName = reasonTypeNameDictionary[a.ArticleRecommendation.Reason.Type];
                }
            }
        }

        private void AddToReasonTypeNameDictionary(List<ArticleRecommendationWithDetailsModel> articleRecommendationsWithDetails, Dictionary<ArticleRecommendationReasonEnum, string> reasonTypeNameDictionary, string language)
        {
            if (articleRecommendationsWithDetails == null || !articleRecommendationsWithDetails.Any())
            {
                return;
            }

            // Distinct keeps each enum value once, so the Add below never sees a duplicate key.
            var reasonTypes = articleRecommendationsWithDetails.Select(a => a.ArticleRecommendation.Reason.Type).Distinct().ToList();

            foreach (var reasonType in reasonTypes)
            {
                reasonTypeNameDictionary.Add(reasonType, GetReasonTypeName(reasonType));
            }
        }

        /// <summary>
        /// Only ShoppingList and QuestionnaireResult have labels; any other value throws
        /// ObjectNotFoundException naming the type.
        /// </summary>
        private string GetReasonTypeName(ArticleRecommendationReasonEnum reasonType)
        {
            switch (reasonType)
            {
                case ArticleRecommendationReasonEnum.ShoppingList:
                    return "Shopping List";                
                case ArticleRecommendationReasonEnum.QuestionnaireResult:
                    return "Questionnaire Result";
                default:
                    throw new ObjectNotFoundException($"Reason Type Name for {reasonType} not found");
            }
        }

        /// <summary>
        /// Names question result reasons of the form
        /// questions.&lt;questionId&gt;.results.&lt;result&gt; as the question's Name, then a
        /// space, then the name of that result.
        /// </summary>
        private async Task AddQuestionResultsToReasonNameDictionaryAsync(List<ArticleRecommendationWithDetailsModel> articleRecommendationsWithDetails, Dictionary<string, string> reasonNameDictionary, string language)
        {
            if (articleRecommendationsWithDetails == null || !articleRecommendationsWithDetails.Any())
            {
                return;
            }

            // Only reason ids starting with questions. are kept; Distinct avoids naming the same
            // reason twice.
            var reasonIds = articleRecommendationsWithDetails.Where(a => a.ArticleRecommendation.Reason.Id.StartsWith("questions.")).Select(a => a.ArticleRecommendation.Reason.Id).Distinct().ToList();

            if (reasonIds == null || !reasonIds.Any())
            {
                return;
            }

            // Questions.choulesterolandtriglyceride.results.1
            // Key = choulesterolandtriglyceride, Value = 1, 2, 3
            Dictionary<string, HashSet<string>> questionIdWithResultsDictionary = new Dictionary<string, HashSet<string>>();

            // Groups result values by question so that each question is fetched once, whatever the
            // number of its results.
            foreach (var reasonId in reasonIds)
            {
                var split = reasonId.Split(new[] { '.' });

                // Only ids with exactly four segments are used. For example questions.q7.results.2
                // gives question q7 and result 2, while questions.q7.results is ignored.
                if (split.Length == 4)
                {
                    var questionId = split[1];
                    var result = split[3];

                    if (!questionIdWithResultsDictionary.ContainsKey(questionId))
                    {
                        questionIdWithResultsDictionary.Add(questionId, new HashSet<string>());
                    }

                    questionIdWithResultsDictionary[questionId].Add(result);
                }
            }

            // If no reason id had the four-part shape, the question query is skipped.
            if (!questionIdWithResultsDictionary.Any())
            {
                return;
            }

            var questionIds = questionIdWithResultsDictionary.Keys.ToList();
            // One call returns the questions together with their option groups and options, in the
            // requested language.
            var questionsWithDetailsModel = await questionQueryHandler.HandleAsync(new QuestionGetAllWithDetailsQuery
            {
                Ids = questionIds,
                Language = language
            }).ConfigureAwait(false);

            // Each list that comes back null becomes an empty dictionary, so the lookups below
            // still work.
            Dictionary<string, QuestionModel> questionsDictionary = questionsWithDetailsModel.Questions?.ToDictionary(d => d.Id) ?? new Dictionary<string, QuestionModel>();
            Dictionary<string, QuestionOptionGroupModel> questionOptionGroupDictionary = questionsWithDetailsModel.QuestionOptionGroups?.ToDictionary(d => d.Id) ?? new Dictionary<string, QuestionOptionGroupModel>();
            Dictionary<string, QuestionOptionModel> questionOptionDictionary = questionsWithDetailsModel.QuestionOptions?.ToDictionary(d => d.Id) ?? new Dictionary<string, QuestionOptionModel>();

            foreach (var questionIdWithResultsKeyValue in questionIdWithResultsDictionary)
            {
                var questionId = questionIdWithResultsKeyValue.Key;
                var results = questionIdWithResultsKeyValue.Value;

                // A question that the question query did not return is skipped, so its reasons
                // keep no name.
                if (!questionsDictionary.TryGetValue(questionId, out QuestionModel question))
                {
                    continue;
                }
                var questionName = question.Name;

                foreach (string result in results)
                {
                    // Rebuilds the reason id from its parts; this matches the stored reason id
                    // because the parts were split from it.
                    var dictionaryId = $"questions.{questionId}.results.{result}";

                    // Checked so that a name already present is never overwritten, since Add would
                    // throw on a repeated key.
                    if (!reasonNameDictionary.ContainsKey(dictionaryId))
                    {
                        // The result name comes from the result string, the question and the full
                        // list of returned options; the reason name joins the question name and
                        // that result name with one space.
                        var resultName = QuestionResultNameExtractor.GetResultName(result, question, questionsWithDetailsModel.QuestionOptions);

                        var reasonName = questionName + " " + resultName;

                        reasonNameDictionary.Add(dictionaryId, reasonName);
                    }
                }
            }
        }

        /// <summary>
        /// Names distributor product reasons of the form
        /// distributors.&lt;distributorId&gt;.distributorproducts.&lt;productId&gt; as
        /// "DistributorName: ProductName", or as the product name alone when the distributor name
        /// is unknown.
        /// </summary>
        private async Task AddProductsToReasonNameDictionaryAsync(List<ArticleRecommendationWithDetailsModel> articleRecommendationsWithDetails, Dictionary<string, string> reasonNameDictionary, string language)
        {
            if (articleRecommendationsWithDetails == null || !articleRecommendationsWithDetails.Any())
            {
                return;
            }

            // Only reason ids starting with distributors. are kept, and duplicates are dropped.
            var reasonIds = articleRecommendationsWithDetails.Where(a => a.ArticleRecommendation.Reason.Id.StartsWith("distributors.")).Select(a => a.ArticleRecommendation.Reason.Id).Distinct().ToList();

            if (reasonIds == null || !reasonIds.Any())
            {
                return;
            }

            // Split into DictionaryOf<DistributorId, HashSet<DistributorProductId>>
            // => distributor.distributorid.distributorproducts.distributorproductid
            Dictionary<string, HashSet<string>> distributorProductDictionary = new Dictionary<string, HashSet<string>>();

            // Groups product ids by distributor. For example
            // distributors.d1.distributorproducts.p7 and distributors.d1.distributorproducts.p9
            // give d1 mapped to {p7, p9}; ids without exactly four segments are ignored.
            foreach (var reasonId in reasonIds)
            {
                var split = reasonId.Split(new[] { '.' });

                if (split.Length == 4)
                {
                    var distributorId = split[1];
                    var distributorProductId = split[3];

                    if (!distributorProductDictionary.ContainsKey(distributorId))
                    {
                        distributorProductDictionary.Add(distributorId, new HashSet<string>());
                    }

                    distributorProductDictionary[distributorId].Add(distributorProductId);
                }
            }

            if (!distributorProductDictionary.Any())
            {
                return;
            }

            // Distributors
            var distributorIds = distributorProductDictionary.Keys.ToList();

            // All referenced distributors are loaded in one unpaged summary query; only their
            // names are used.
            var distributorGetAllSummariesResult = await distributorQueryHandler.HandleAsync(new DistributorGetAllSummariesQuery
            {
                Query = new DistributorGetAllQuery
                {
                    Paged = false,
                    Ids = distributorIds
                }
            }).ConfigureAwait(false);

            var distributors = distributorGetAllSummariesResult.Items;

            // Maps distributor id to name; ToDictionary throws if the summaries repeat an Id.
            var distributorDictionary = distributors.ToDictionary(d => d.Id, d => d.Name);

            foreach (var distributorProductKeyvalue in distributorProductDictionary)
            {
                string distributorId = distributorProductKeyvalue.Key;
                HashSet<string> distributorProductIds = distributorProductKeyvalue.Value;

                // A distributor missing from the summaries keeps a null name, and its products are
                // then labelled by product name alone.
                string distributorName = null;

                if (distributorDictionary.ContainsKey(distributorId))
                {
                    distributorName = distributorDictionary[distributorId];
                }

                // Products are fetched with one query per distributor, since the product query is
                // scoped to a single DistributorId, in the requested language.
                var distributorProductGetAllResult = await distributorProductQueryHandler.HandleAsync(new DistributorProductGetAllQuery
                {
                    DistributorId = distributorId,
                    Ids = distributorProductIds,
                    Language = language,
                    Paged = false
                }).ConfigureAwait(false);

                var distributorProducts = distributorProductGetAllResult.Items;

                if (distributorProducts != null && distributorProducts.Any())
                {
                    foreach (var distributorProduct in distributorProducts)
                    {
                        // The key is rebuilt from the returned product's own DistributorId and Id;
                        // it only matches a stored reason id when those values equal the segments
                        // of that id.
                        var dictionaryId = $"distributors.{distributorProduct.DistributorId}.distributorproducts.{distributorProduct.Id}";

                        if (!reasonNameDictionary.ContainsKey(dictionaryId))
                        {
                            var distributorProductName = distributorProduct.Name;

                            // For example distributor name D and product name P give "D: P"; with
                            // a null or empty distributor name the result is just "P".
                            var reasonName = string.IsNullOrEmpty(distributorName) ? distributorProductName : distributorName + ": " + distributorProductName;

                            reasonNameDictionary.Add(dictionaryId, reasonName);
                        }
                    }

                    distributorName = null;
                }
            }
        }

        /// <summary>
        /// Reads every matching article for an unpaged request. Each Id chunk, or one unfiltered
        /// pass when there are no Ids, is paged through with continuation tokens, up to 100 items a
        /// page, and all items are gathered in one list.
        /// </summary>
        private async Task<IEnumerable<ArticleWithoutBodyModel>> GetAllAsync(ArticleGetAllQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The time is fixed once, so every article's calculated properties are worked out
            // against the same instant.
            if (!query.UtcNow.HasValue)
                query.UtcNow = DateTime.UtcNow;

            bool hasIds = query.Ids != null && query.Ids.Any();
            bool excludeIdsHasValues = query.ExcludeIds != null && query.ExcludeIds.Any();

            // Ids limit the read and ExcludeIds remove items from it; the two cannot be combined.
            if (hasIds && excludeIdsHasValues)
                throw new InvalidOperationException("Cannot use Ids with ExcludeIds");

            // Distinct Ids are split with ChunkBy(100), and each chunk is read on its own; with no
            // Ids, a list holding a single null chunk gives exactly one unfiltered pass.
            var idChunks = hasIds ? query.Ids.Distinct().ChunkBy(100) : (new List<List<string>> { null });

            var allItems = new List<ArticleWithoutBodyModel>();

            foreach (var chunk in idChunks)
            {
                string continuationToken = null;

                do
                {
                    // Replaces the caller's PageParameters on every page, so any page size or
                    // token the caller set is ignored here.
                    query.PageParameters = new PageParametersModel
                    {
                        ContinuationToken = continuationToken,
                        MaxItemCount = 100
                    };

                    // Writes the current chunk into the caller's query; after the loop, query.Ids
                    // holds the last chunk and not the original list.
                    query.Ids = chunk;

                    var page = await articleReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);

                    if (page.Items != null && page.Items.Any())
                    {
                        allItems.AddRange(page.Items);
                    }

                    // A null token means the last page of this chunk has been read; the outer loop
                    // then starts the next chunk with a fresh token.
                    if (page.ContinuationToken == null)
                    {
                        break;
                    }

                    continuationToken = page.ContinuationToken;

                } while (true);
            }

            if (allItems.Any())
            {
                // Exclusion is applied in memory after every page has been read, so the excluded
                // articles are still fetched. A HashSet makes each check constant time.
                if (excludeIdsHasValues)
                {
                    var excludeIdsHashSet = new HashSet<string>(query.ExcludeIds);
                    allItems = allItems.Where(a => !excludeIdsHashSet.Contains(a.Id)).ToList();
                }

                foreach (var article in allItems)
                {
                    // The fixed UtcNow is passed, so every article in the list is calculated
                    // against the same time.
                    ArticlePropertyCalculator.AddProperties(article, query.UtcNow);
                }
            }

            return allItems;
        }

        /// <summary>
        /// With Paged false the full set is read through GetAllAsync and returned with a null
        /// token. With Paged true, a single page is read using the caller's own page parameters,
        /// and the reader's continuation token is handed back so the caller can ask for the next
        /// page.
        /// </summary>
        public async Task<PagedResult<ArticleWithoutBodyModel>> HandleAsync(ArticleGetAllQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Set on the caller's query before branching, so both branches, and GetAllAsync, use
            // the same time.
            if (!query.UtcNow.HasValue)
                query.UtcNow = DateTime.UtcNow;

            if (!query.Paged)
            {
                var all = await GetAllAsync(query, cancellationToken).ConfigureAwait(false);
                return new PagedResult<ArticleWithoutBodyModel> { Items = all, ContinuationToken = null };
            }

            var result = await articleReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);

            if (result.Items != null && result.Items.Any())
            {
                foreach (var article in result.Items)
                {
                    ArticlePropertyCalculator.AddProperties(article, query.UtcNow.Value);
                }
            }

            return result;
        }

        /// <summary>
        /// Finds an article by name by asking the reader for pages of at most one item. Empty pages
        /// are followed through their continuation tokens until an item appears; that first item is
        /// returned with its calculated properties.
        /// </summary>
        public async Task<ArticleWithoutBodyModel> HandleAsync(ArticleGetByNameQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            RequiredStringValidator.Validate(query.Name, nameof(query.Name));

            string continuationToken = null;

            do
            {
                var page = await articleReader.HandleAsync(new ArticleGetAllQuery
                {
                    Name = query.Name,
                    PageParameters = new PageParametersModel
                    {
                        MaxItemCount = 1,
                        ContinuationToken = continuationToken,
                    }
                }, cancellationToken).ConfigureAwait(false);

                if (page.Items != null && page.Items.Any())
                {
                    var item = page.Items.First();
                    ArticlePropertyCalculator.AddProperties(item);
                    return item;
                }

                if (page.ContinuationToken == null)
                {
                    break;
                }

                continuationToken = page.ContinuationToken;

            } while (true);

            // Reached only when the tokens run out without any item, so an unknown name always
            // ends in ObjectNotFoundException.
            throw new ObjectNotFoundException($"Article {query.Name} not found");
        }

        public async Task<ArticleModel> HandleAsync(ArticleGetByIdAndVersionQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Unlike the by-id lookup, the article is returned as the reader gives it, with no
            // calculated properties added.
            return await articleReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Lists articles for one client together with the client's client article summary and a
        /// Recommended flag. Sent picks all articles (null), only sent ones (true) or only unsent
        /// ones (false); Recommended, when set, then filters the flag.
        /// </summary>
        public async Task<PagedResult<ArticleSummaryWithClientArticleSummaryModel>> HandleAsync(ArticleGetAllWithClientArticleSummaryQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            RequiredStringValidator.Validate(query.AccountId, nameof(query.AccountId));
            RequiredStringValidator.Validate(query.ClientId, nameof(query.ClientId));

            // Not currently supported by this method
            if (query.GetAllQuery.Paged)
                throw new InvalidOperationException("Paged as true is not supported");

            // Every client article for this account and client is loaded first; they define both
            // the sent set and the summaries attached to each article.
            var clientArticles = await ClientArticleGetAllAsync(query.AccountId, query.ClientId, cancellationToken).ConfigureAwait(false);

            var recommendedArticlesResult = await articleRecommendationQueryHandler.HandleAsync(new ArticleRecommendationGetAllQuery
            {
                AccountId = query.AccountId,
                ClientId = query.ClientId,
                Paged = false
            }).ConfigureAwait(false);

            // Recommendations for this client across all articles are reduced to a set of article
            // ids for the Recommended flag.
            var recommendedArticleIdsHashSet = new HashSet<string>(recommendedArticlesResult.Items.Select(ra => ra.ArticleId));

            var clientArticleSummaries = clientArticles.Select(x => new ClientArticleSummaryModel { Id = x.Id, LastSentDate = x.LastSentDate });

            // Keyed by client article id, which has the form ClientId.ArticleId, so the lookups
            // below build the same composite key from ClientId and the article Id.
            var clientArticleSummariesAsDictionary = clientArticleSummaries.ToDictionary(x => x.Id);

            var result = new PagedResult<ArticleSummaryWithClientArticleSummaryModel>();

            if (!query.Sent.HasValue)
            {
                // With no Sent filter, every article matching GetAllQuery is returned, each marked
                // with its client article if there is one.
                var articlesResult = await HandleAsync(query.GetAllQuery).ConfigureAwait(false);

                var items = new List<ArticleSummaryWithClientArticleSummaryModel>();

                foreach (var item in articlesResult.Items)
                {
                    items.Add(new ArticleSummaryWithClientArticleSummaryModel
                    {
                        Article = item,
                        ClientArticle = clientArticleSummariesAsDictionary.ContainsKey(query.ClientId + "." + item.Id) ? clientArticleSummariesAsDictionary[query.ClientId + "." + item.Id] : null,
                        Recommended = recommendedArticleIdsHashSet.Contains(item.Id)
                    });
                }

                result.Items = items;
            }
            else
            {
                /*
                 
                  1. Base logic on returned Articles

                  2. If Client Articles returned, subtract ClientArticles from Articles
                     and return non sent Articles only.

                  3. Otherwise return back the Articles
                 
                */

                var clientIds = clientArticles.Select(x => x.Id.Split(new[] { '.' })[1] ?? "").ToList();

                // Caller-supplied Ids would clash with the Ids or ExcludeIds set below, so they
                // are rejected whenever the client has client articles.
                if (query.GetAllQuery.Ids != null && query.GetAllQuery.Ids.Any() && clientIds.Any())
                {
                    throw new InvalidOperationException("Cannot use article ids and sent filter together");
                }

                // Sent true limits the read to those article ids; Sent false excludes them
                // instead, which GetAllAsync then applies after reading.
                if (query.Sent.Value)
                {
                    query.GetAllQuery.Ids = clientIds;
                }
                else
                {
                    query.GetAllQuery.ExcludeIds = clientIds;

                }

                var items = new List<ArticleSummaryWithClientArticleSummaryModel>();

                // Sent true with no client articles means nothing has been sent, so an empty
                // result is returned without reading any articles; with Sent false the exclusion
                // list is empty and all articles come back.
                if (query.Sent.Value && !clientIds.Any())
                {
                    return new PagedResult<ArticleSummaryWithClientArticleSummaryModel> { Items = items, ContinuationToken = null };
                }

                var articlesResult = await HandleAsync(query.GetAllQuery).ConfigureAwait(false);

                foreach (var item in articlesResult.Items)
                {
                    items.Add(new ArticleSummaryWithClientArticleSummaryModel
                    {
                        Article = item,
                        ClientArticle = clientArticleSummariesAsDictionary.ContainsKey(query.ClientId + "." + item.Id) ? clientArticleSummariesAsDictionary[query.ClientId + "." + item.Id] : null,
                        Recommended = recommendedArticleIdsHashSet.Contains(item.Id)
                    });
                }

                result.Items = items;
            }

            // Recommended is applied last and on top of whichever Sent branch ran; for example
            // Sent false with Recommended true gives unsent articles that are recommended.
            if (result.Items != null && result.Items.Any())
            {
                if (query.Recommended.HasValue)
                {                   
                    result.Items = result.Items.Where(i => i.Recommended == query.Recommended.Value).ToList();
                }
            }

            return result;
        }

        /// <summary>
        /// Collects every client article for one account and client, following continuation tokens
        /// in pages of up to 100 until the reader returns a null token.
        /// </summary>
        private async Task<List<ClientArticleModel>> ClientArticleGetAllAsync(string accountId, string clientId, CancellationToken cancellationToken)
        {
            string continuationToken = null;
            var items = new List<ClientArticleModel>();

            do
            {
                var page = await clientArticleReader.HandleAsync(new ClientArticleGetAllQuery
                {
                    AccountId = accountId,
                    ClientId = clientId,
                    PageParameters = new PageParametersModel
                    {
                        ContinuationToken = continuationToken,
                        MaxItemCount = 100
                    }
                }, cancellationToken).ConfigureAwait(false);

                if (page.Items != null && page.Items.Any())
                {
                    items.AddRange(page.Items);
                }

                if (page.ContinuationToken == null)
                {
                    break;
                }

                continuationToken = page.ContinuationToken;

            } while (true);

            return items;
        }

        /// <summary>
        /// Returns all question results linked to the article in one unpaged query, or an empty
        /// list when the handler gives no items.
        /// </summary>
        public async Task<IEnumerable<ArticleQuestionResultQuestionResultModel>> HandleAsync(ArticleGetQuestionResultsQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            RequiredStringValidator.Validate(query.Id, nameof(query.Id));

            var result = await articleQuestionResultQueryHandler.HandleAsync(new ArticleQuestionResultGetQuestionResultsQuery
            {
                Paged = false,
                ArticleId = query.Id
            }, cancellationToken).ConfigureAwait(false);

            return result.Items ?? new List<ArticleQuestionResultQuestionResultModel>();
        }

        /// <summary>
        /// Returns all products linked to the article in one unpaged query, or an empty list when
        /// the handler gives no items.
        /// </summary>
        public async Task<IEnumerable<DistributorProductSummaryModel>> HandleAsync(ArticleGetProductsQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            RequiredStringValidator.Validate(query.Id, nameof(query.Id));

            var result = await articleProductQueryHandler.HandleAsync(new ArticleProductGetProductsQuery
            {
                Paged = false,
                ArticleId = query.Id
            }, cancellationToken).ConfigureAwait(false);

            return result.Items ?? new List<DistributorProductSummaryModel>();
        }


        /// <summary>
        /// Reads an article without its body by querying the list reader for that single Id. As in
        /// the by-name lookup, empty pages are followed until an item appears, and
        /// ObjectNotFoundException is thrown once the tokens run out.
        /// </summary>
        public async Task<ArticleWithoutBodyModel> HandleAsync(ArticleGetByIdWithoutBodyQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            RequiredStringValidator.Validate(query.Id, nameof(query.Id));

            string continuationToken = null;

            do
            {
                var page = await articleReader.HandleAsync(new ArticleGetAllQuery
                {
                    Ids = new List<string> { query.Id },
                    PageParameters = new PageParametersModel
                    {
                        MaxItemCount = 1,
                        ContinuationToken = continuationToken
                    }
                }, cancellationToken).ConfigureAwait(false);

                if (page.Items != null && page.Items.Any())
                {
                    var item = page.Items.First();
                    ArticlePropertyCalculator.AddProperties(item);
                    return item;
                }

                if (page.ContinuationToken == null)
                {
                    break;
                }

                continuationToken = page.ContinuationToken;

            } while (true);

            throw new ObjectNotFoundException($"Article {query.Id} not found");
        }

    }
}
