stream it-news
